using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Dialog with a message or content view and one action button. Pressing the button runs the
/// callbacks; the dialog closes when every callback agrees (returns true), so a callback that
/// could not do its job (not enough gems) keeps it open.
/// </summary>
public class AlertDialog : Dialog {
	private readonly List<Predicate<AlertDialog>> _callbacks = new List<Predicate<AlertDialog>>();

	private Text _text;
	private CheckableButton _positiveButton;
	private Text _positiveButtonText;
	private Text _priceText;

	protected override void Awake() {
		base.Awake();
		_text = FindOrCreate<Text>("Text");
		_positiveButton = FindOrCreate<CheckableButton>("PositiveButton");
		_positiveButtonText = FindOrCreate<Text>("PositiveButton/Text");
		_priceText = FindOrCreate<Text>("PositiveButton/Price");
		_positiveButton.onClick.SetListener(OnPositiveClick);
	}

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		_callbacks.Clear();
		actionClicked = false;
		_text.text = null;
		_priceText.gameObject.SetActive(false);
		_positiveButton.isChecked = false;
		SetPositiveButtonText("OK");
	}

	public AlertDialog AddCallback(Predicate<AlertDialog> callback) {
		_callbacks.Add(callback);
		return this;
	}

	/// <summary>
	/// The message shown when the dialog has no content view.
	/// </summary>
	public AlertDialog SetDefaultText(string text) {
		_text.text = text;
		return this;
	}

	public AlertDialog SetPositiveButtonText(string text) {
		_positiveButtonText.text = text;
		return this;
	}

	/// <summary>
	/// Shows the price of the action on its button; the callbacks spend it.
	/// </summary>
	public AlertDialog SetValue(ProductCount price) {
		_priceText.text = price.count.ToString();
		_priceText.gameObject.SetActive(true);
		return this;
	}

	public AlertDialog SetTextButtonChecked(bool isChecked) {
		_positiveButton.isChecked = isChecked;
		return this;
	}

	protected override void ApplyObject(object obj) {
		_text.gameObject.SetActive(_contentView == null);
		base.ApplyObject(obj);
	}

	private void OnPositiveClick() {
		actionClicked = true;
		bool done = true;
		foreach (Predicate<AlertDialog> callback in _callbacks.ToArray()) {
			done &= callback(this);
		}
		if (done) {
			Dismiss();
		}
	}

	/// <summary>
	/// True once the action button was pressed.
	/// </summary>
	public bool actionClicked {
		get;
		private set;
	}

	public string text {
		get { return _text.text; }
	}
}
