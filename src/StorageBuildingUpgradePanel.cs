/// <summary>
/// Raises the capacity of a storage building (barn, silo) with its upgrade ingredients: each
/// level adds the CAPACITY of the Buildings sheet to the storage (StorageBuilding.UpgradeCapacity).
/// </summary>
public class StorageBuildingUpgradePanel : CapacityUpgradePanel {
	private StorageBuilding building {
		get { return (StorageBuilding) _object; }
	}

	protected override void UpgradeCapacity() {
		if (!building.UpgradeCapacity()) {
			UIController.ShowToastMessage(Utils.GetLocalized("UI.NotEnoughResources"));
			return;
		}
		Dismiss();
	}

	protected override int GetCapacity() {
		return building.GetStorage().capacity;
	}

	protected override int GetUpgradedCapacity() {
		return GetCapacity() + building.GetCapacityIncrease();
	}

	protected override string GetCapacityIconName() {
		return UIController.GetSpriteName(building.GetType());
	}
}
