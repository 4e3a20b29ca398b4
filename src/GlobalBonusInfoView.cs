/*
 * Shows a global bonus event: the multiplier, the bonus icon, and which order type (truck or
 * tractor) the bonus boosts, with check marks on coins or experience. Awake caches the child
 * widgets and sets fixed localized labels. ApplyObject fills in the bonus details first and then
 * lets the base view set section visibility, title, description and icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalBonusInfoView : GlobalEventInfoView {

	private Text _count;
	private Image _bonusIcon;
	private GlobalBonus _activeEvent;

	private Transform _truckOrder;
	private CheckableText _truckCoins;
	private CheckableText _truckExp;

	private Transform _tractorOrder;
	private CheckableText _tractorCoins;
	private CheckableText _tractorExp;

	private Text _title;
	private Text _eventText;
	private Text _timeLeft;
	private Text _nextEvent;

	protected override void Awake()
	{
		base.Awake ();

		_bonusIcon = transform.Find("ActiveInfo/BonusInfo/Image").GetComponent<Image>();
		_count = transform.Find("ActiveInfo/BonusInfo/Text").GetComponent<Text>();

		_truckOrder = transform.Find("ActiveInfo/TruckOrder");
		_tractorOrder = transform.Find("ActiveInfo/TractorOrder");

		_truckCoins = _truckOrder.Find("Order/Coins/Text").GetComponent<CheckableText>();
		_truckExp = _truckOrder.Find("Order/Experience/Text").GetComponent<CheckableText>();
		_tractorCoins = _tractorOrder.Find("Order/Coins/Text").GetComponent<CheckableText>();
		_tractorExp = _tractorOrder.Find("Order/Experience/Text").GetComponent<CheckableText>();

		_title = transform.Find("Intro/Description/Title").GetComponent<Text>();
		_eventText = transform.Find("Intro/Description/Text").GetComponent<Text>();
		_timeLeft = transform.Find("ActiveInfo/Timer").GetComponent<Text>();
		_nextEvent = transform.Find("NextEventInfo/Timer").GetComponent<Text>();

		_title.text = Utils.GetLocalized("Panel.Events.Announcement");
		// Base Awake caches this same child as the announcement text, and base ApplyObject
		// overwrites it, so this label holds only until data is first applied.
		_eventText.text = Utils.GetLocalized("Panel.Events.TruckStarted");
		_timeLeft.text = Utils.GetLocalized("Panel.TimeLeft");
		_nextEvent.text = Utils.GetLocalized("Panel.Events.NextEvent");
	}

	protected override void ApplyObject(object obj)
	{
		_activeEvent = (obj as GlobalEventController).currentEvent as GlobalBonus;
		if (_activeEvent.isOngoing)
		{
			// The multiplier is one plus the bonus value, so a bonusValue of 1 shows "x2".
			_count.text = string.Format("x{0}", 1 + _activeEvent.bonusValue);
			UIController.DisplaySprite(_activeEvent.bonusType, _bonusIcon);

			// A bonus feature of any other type hides both order previews and leaves every check
			// mark as it was.
			_truckOrder.gameObject.SetActive(_activeEvent.bonusFeature.Equals(typeof(DeliveryTruck)));
			_tractorOrder.gameObject.SetActive(_activeEvent.bonusFeature.Equals(typeof(Tractor)));

			var isCoins = _activeEvent.bonusType.Equals(typeof(Coins));
			var isXp = _activeEvent.bonusType.Equals(typeof(Experience));

			// Only the visible preview's check marks are updated; the hidden preview keeps its
			// previous state.
			if (_truckOrder.gameObject.activeSelf)
			{
				_truckCoins.isChecked = isCoins;
				_truckExp.isChecked = isXp;
			}
			else if (_tractorOrder.gameObject.activeSelf)
			{
				_tractorCoins.isChecked = isCoins;
				_tractorExp.isChecked = isXp;
			}
		}

		base.ApplyObject(obj);
	}
}
