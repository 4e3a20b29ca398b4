/*
 * Shows a newly received medal, using the medal's enum name to build both its localized name key
 * and its sprite name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MedalReceivedView : View
{
	private Text _eventName;
	public Image _medalIcon;

	private void Awake()
	{	
		_eventName = transform.Find("EventName").GetComponent<Text>();
		_medalIcon = transform.Find("MedalImage/Icon").GetComponent<Image>();
		transform.Find("Label").GetComponent<Text>().text = null;
	}

	protected override void ApplyObject(object obj)
	{
		var medal = (GlobalEventMetrics.Medal) obj;
		// A medal named X looks up "UI.Medals.X", puts that text into the "UI.Medals.New" message
		// and shows sprite "MedalX".
		_eventName.text = Utils.GetLocalized("UI.Medals.New", Utils.GetLocalized(string.Format("UI.Medals.{0}", medal.ToString())));

		UIController.DisplaySprite("Medal" + medal.ToString(), _medalIcon);
	}
}
