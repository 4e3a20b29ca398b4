/*
 * Panel that shows a fishing sector's level and raises it by one. ApplyObject must run before
 * Upgrade, because Upgrade uses the sector it stores. The button is disabled once the sector
 * reaches its maximum level.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Upgrades a fishing sector (more fish) with its upgrade ingredients; the object is the sector.
/// </summary>
public class FishingSectorUpgradePanel : Panel {
	private FishingSector _sector;
	private Text _description;
	private Button _upgradeButton;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_upgradeButton = FindOrCreate<Button>("UpgradeButton");
		_upgradeButton.onClick.SetListener(Upgrade);
	}

	protected override void ApplyObject(object obj) {
		_sector = (FishingSector) obj;
		SetTitle(_sector.buildingName);
		_description.text = Utils.GetLocalized("UI.Level", _sector.currentLevel);
		_upgradeButton.interactable = _sector.currentLevel < _sector.GetMaxLevel();
	}

	public void Upgrade() {
		List<Ingredient> ingredients = _sector.GetUpgradeIngredients();
		// Every ingredient is checked before any is spent, so a shortfall in one leaves all stock
		// untouched. A sector already at its maximum level gets the same toast.
		if (_sector.currentLevel >= _sector.GetMaxLevel() || !ingredients.TrueForAll(i => i.CanSpend())) {
			UIController.ShowToastMessage(Utils.GetLocalized("UI.NotEnoughResources"));
			return;
		}
		ingredients.ForEach(i => i.Spend());
		_sector.UpgradeTo(_sector.currentLevel + 1);
		Dismiss();
	}
}
