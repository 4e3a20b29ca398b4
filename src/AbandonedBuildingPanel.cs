using UnityEngine.UI;

/// <summary>
/// Offers to repair an abandoned building for its repair price; the object is the building.
/// </summary>
public class AbandonedBuildingPanel : Panel {
	private Building _building;
	private Text _description;
	private Text _price;
	private Button _repairButton;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_price = FindOrCreate<Text>("RepairButton/Price");
		_repairButton = FindOrCreate<Button>("RepairButton");
		_repairButton.onClick.SetListener(Repair);
	}

	protected override void ApplyObject(object obj) {
		_building = (Building) obj;
		SetTitle(_building.buildingName);
		_description.text = Utils.GetLocalized("Panel.AbandonedBuilding.Description", _building.buildingName);
		_price.text = _building.GetRepairPrice().count.ToString();
	}

	/// <summary>
	/// Pays the repair price and starts the repair; without enough money the panel stays.
	/// </summary>
	public void Repair() {
		ProductCount price = _building.GetRepairPrice();
		if (price.Spend()) {
			_building.GetComponentInChildren<AbandonedBuilding>().StartRepair();
			Dismiss();
		} else {
			UIController.instance.ShowCurrencyShopPanel(price.product);
		}
	}
}
