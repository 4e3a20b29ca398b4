/*
 * Shows an IAPSale's title, description, percent-off badge and countdown. Applying a sale marks it
 * shown and hides the HUD sale button, and LazyUpdate keeps the countdown current afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPSaleView : View {
	private Text _label;
	private Text _message;
	private Text _percentOff;
	private Text _timeLeft;

	private IAPSale _sale;

	public void Awake() {
		_label = transform.Find("Label").GetComponent<Text>();
		_message = transform.Find("Text").GetComponent<Text>();
		_percentOff = transform.Find("Badge/Text").GetComponent<Text>();
		_timeLeft = transform.Find("TimeLeft").GetComponent<Text>();
	}

	protected override void ApplyObject(object obj) {
		_sale = obj as IAPSale;
		_sale.shown = true;

		_label.text = _sale.GetTitle();
		_message.text = _sale.GetDescription();
		// A priceDropPercent of 30 shows as "-30%".
		_percentOff.text = string.Format("-{0}%", _sale.priceDropPercent);

		// show or hide the timer indication on the HUD
		UIController.instance.ShowIAPSaleButton(false);
		
		_timeLeft.text = Utils.FormatLong(_sale.timeLeft);
	}

	protected override void LazyUpdate() {
		base.LazyUpdate();

		// Before ApplyObject has run there is no sale, so the timer is left untouched.
		if (_sale != null) {
			_timeLeft.text = Utils.FormatLong(_sale.timeLeft);
		}
	}
}
