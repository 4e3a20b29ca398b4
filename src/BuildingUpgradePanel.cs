using UnityEngine.UI;

/// <summary>
/// Upgrades a building to its next level for the level's price, once its cards for that level are
/// collected; the object is the building.
/// </summary>
public class BuildingUpgradePanel : Panel {
	protected Building _building;
	private Text _description;
	private Text _price;
	private Button _upgradeButton;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_price = FindOrCreate<Text>("UpgradeButton/Price");
		_upgradeButton = FindOrCreate<Button>("UpgradeButton");
		_upgradeButton.onClick.SetListener(Upgrade);
	}

	protected override void ApplyObject(object obj) {
		_building = (Building) obj;
		SetTitle(_building.buildingName);
		bool possible = _building.IsFurtherUpgradePossible();
		_description.text = possible ?
			Utils.GetLocalized("UI.Level", _building.currentLevel + 1) :
			Utils.GetLocalized("UI.Level", _building.currentLevel);
		_price.text = possible ? _building.GetUpgradePrice().count.ToString() : null;
		_upgradeButton.interactable = _building.IsReadyForUpgrade();
	}

	/// <summary>
	/// Pays the price and upgrades; the cards must be there and the money enough.
	/// </summary>
	public void Upgrade() {
		if (!_building.IsReadyForUpgrade()) {
			UIController.ShowToastMessage(Utils.GetLocalized("UI.CollectCards"));
			return;
		}
		ProductCount price = _building.GetUpgradePrice();
		if (price.Spend()) {
			_building.Upgrade();
			Dismiss();
		} else {
			UIController.instance.ShowCurrencyShopPanel(price.product);
		}
	}
}
