using System.Collections.Generic;

/// <summary>
/// Raises the capacity of a storage building (barn, silo) with its upgrade ingredients; the
/// capacity is the CAPACITY of the Buildings sheet times the level.
/// </summary>
public class StorageBuildingUpgradePanel : CapacityUpgradePanel {
	private Building building {
		get { return (Building) _object; }
	}

	protected override void UpgradeCapacity() {
		List<Ingredient> ingredients = building.GetUpgradeIngredients();
		if (!ingredients.TrueForAll(i => i.CanSpend())) {
			UIController.ShowToastMessage(Utils.GetLocalized("UI.NotEnoughResources"));
			return;
		}
		ingredients.ForEach(i => i.Spend());
		building.Upgrade();
		Dismiss();
	}

	protected override int GetCapacity() {
		return GetCapacity(building.currentLevel);
	}

	protected override int GetUpgradedCapacity() {
		return GetCapacity(building.currentLevel + 1);
	}

	private int GetCapacity(int level) {
		return GameController.parameters.GetParam<int>("Buildings", building.GetType().Name, Params.CAPACITY) * level;
	}

	protected override string GetCapacityIconName() {
		return UIController.GetSpriteName(building.GetType());
	}
}
