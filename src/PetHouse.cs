using UnityEngine.EventSystems;

/// <summary>
/// A house for pets; a tap opens its info panel.
/// </summary>
public class PetHouse : PetBuilding
{
	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		UIController.instance.ShowPetHouseInfoPanel(this);
		OnFocusGained();
		return true;
	}
}
