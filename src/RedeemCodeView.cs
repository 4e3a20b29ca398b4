/*
 * Sends a typed code to Backend.RedeemCode. The item id it returns goes to redeemedItemCallback,
 * and a true result shows a success toast and closes the enclosing panel. Any other result shows
 * an invalid-code toast.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// Redeems a promotion code with the backend; the item the code gives goes to
/// redeemedItemCallback.
/// </summary>
public class RedeemCodeView : View {
	public Func<string, bool> redeemedItemCallback;

	private InputField _input;
	private Button _redeemButton;

	private void Awake() {
		_input = FindOrCreate<InputField>("Input");
		_redeemButton = FindOrCreate<Button>("RedeemButton");
		_redeemButton.onClick.SetListener(Redeem);
	}

	protected override void ApplyObject(object obj) {
		_input.text = null;
		_redeemButton.interactable = true;
	}

	public void Redeem() {
		if (Utils.IsEmpty(_input.text)) {
			return;
		}
		// Disabling the button blocks repeat sends until the backend's callback enables it again.
		_redeemButton.interactable = false;
		Backend.instance.RedeemCode(_input.text, itemId => {
			_redeemButton.interactable = true;
			// The code counts as redeemed only when the id is non-empty, a callback is set and
			// that callback returns true. With an empty id, the callback is never called.
			bool redeemed = !Utils.IsEmpty(itemId) && redeemedItemCallback != null && redeemedItemCallback(itemId);
			UIController.ShowToastMessage(Utils.GetLocalized(redeemed ? "UI.CodeRedeemed" : "UI.InvalidCode"));
			if (redeemed) {
				GetComponentInParent<Panel>().Dismiss();
			}
		});
	}
}
