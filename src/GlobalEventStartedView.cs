/*
 * Notification content for a newly started global event: it shows the event's title and icon,
 * turns off the parent NotificationPanel's sound and points the camera at the events board.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Global event started view.
/// </summary>
public class GlobalEventStartedView : View
{
	private Text _eventName;
	private Image _eventIcon;

	private void Awake()
	{	
		_eventName = transform.Find("EventName").GetComponent<Text>();
		_eventIcon = transform.Find("EventImage").GetComponent<Image>();
		transform.Find("Label").GetComponent<Text>().text = Utils.GetLocalized("GlobalEvent.Started");
	}

	protected override void ApplyObject(object obj)
	{
		var controller = obj as GlobalEventController;
		var evt = controller.currentEvent;

		_eventName.text = evt.GetTitle();
		// The icon comes from the game's events board controller, not the controller passed in,
		// and is set when its callback fires.
		GameController.eventsBoard.eventController.GetSpriteForEvent(evt, s => _eventIcon.sprite = s);

		GetComponentInParent<NotificationPanel>().playSound = false;
		CameraController.instance.SetLookAt(controller.GetEventsBoard().transform.position);
	}
}
