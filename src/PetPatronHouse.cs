using UnityEngine.EventSystems;

/// <summary>
/// The pet shop, where pet food, medicine and energy drinks come from; a tap opens the shop on
/// those products.
/// </summary>
public class PetPatronHouse : PetBuilding
{
	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		UIController.instance.ShowShopPanel(typeof(PetShopProduct));
		OnFocusGained();
		return true;
	}
}
