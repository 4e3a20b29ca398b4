/*
 * Abstract base for global event info views that switches between the current event's details and
 * a countdown to the next event. ApplyObject must run before LazyUpdate, because it stores the
 * controller and the event that the periodic timer refresh reads.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public abstract class GlobalEventInfoView : View {

	private Transform _activeInfo;
	protected Text _annoucementText;
	private Text _timer;
	private Image _image;

	private Text _nextEventTimer;
	protected Transform _nextEventInfo;

	protected TimedEvent _event;
	protected GlobalEventController _controller;

	protected virtual void Awake()
	{
		_annoucementText = transform.Find ("Intro/Description/Text").GetComponent<Text>();
		_activeInfo = transform.Find ("ActiveInfo");
		_timer = transform.Find ("ActiveInfo/TimeLeft").GetComponent<Text>();
		_image = transform.Find ("ActiveInfo/Image").GetComponent<Image>();

		_nextEventInfo = transform.Find ("NextEventInfo");
		_nextEventTimer = _nextEventInfo.Find ("TimeLeft").GetComponent<Text>();
	}

	protected override void ApplyObject(object obj)
	{
		_controller = obj as GlobalEventController;
		_event = _controller.currentEvent;

		var isExpired = _event.expired;

		// Exactly one of the two sections is visible, chosen by whether the event has expired.
		_activeInfo.gameObject.SetActive(!isExpired);
		_nextEventInfo.gameObject.SetActive(isExpired);

		transform.GetComponentInParent<Panel>().SetTitle(_event.GetTitle());

		if (isExpired)
		{
			_annoucementText.text = LanguageManager.Instance.GetTextValue("GlobalEvent.ExpiredDescription");
		}
		else
		{
			_annoucementText.text = _event.GetDescription();
		}
		// The sprite arrives through a callback, so the image may change after this method
		// returns.
		_controller.GetSpriteForEvent (_event, (Sprite s) => _image.sprite = s);
		_event.shown = true;
	}

	protected override void LazyUpdate ()
	{
		var timeLeft = _event.timeLeft;
		if (_event.isOngoing)
		{
			var time = _event.timeLeft;
			// Under one day the timer shows hours, minutes and seconds; a 30-hour remainder
			// switches it to days, hours and minutes.
			_timer.text = time.TotalDays < 1 ?  Utils.HoursMinutesAndSeconds(time) :
												Utils.DaysHoursAndMinutes(time);
		}
		else
		{
			var nextEventTime = _controller.timeToNextEvent;
			_nextEventTimer.text = Utils.FormatCompact(nextEventTime);
		}
	}
}
