/*
 * Message view shown when no event runs, with the event icon and localized text.
 */
using UnityEngine.UI;

public class NoEventView : MessageView
{
	protected override void ApplyObject(object obj)
	{
		SetText(Utils.GetLocalized("Panel.Events.NoEvent"));
		
		UIController.DisplaySprite ("event_icon", GetComponentInChildren<Image>());
	}
}
