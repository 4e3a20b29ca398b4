using UnityEngine.EventSystems;

/// <summary>
/// The post box of the farm: tapping it opens the panel of rewarded ads.
/// </summary>
public class AdsPoint : MapObject
{
	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		UIController.instance.ShowAdsPanel(this);
		OnFocusGained();
		return true;
	}

	public override string ToString()
	{
		return GetType().Name;
	}
}
