using UnityEngine.EventSystems;

/// <summary>
/// The Christmas gift chest: a tap shows the gift panel first, which opens the box.
/// </summary>
public class ChristmasGiftBox : TreasureChest
{
	public override bool OnClick(PointerEventData eventData)
	{
		UIController.instance.ShowChristmasGiftPanel(this);
		return true;
	}
}
