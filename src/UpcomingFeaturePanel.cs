using UnityEngine.UI;

/// <summary>
/// Tells that a locked object (or a building to repair) opens at a later farm level.
/// </summary>
public class UpcomingFeaturePanel : Panel {
	private Text _description;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
	}

	protected override void ApplyObject(object obj) {
		MapObject mapObject = (MapObject) obj;
		Building building = mapObject as Building;
		string name = building != null ? building.buildingName : Product.GetName(mapObject.GetType());
		SetTitle(name);
		_description.text = Utils.GetLocalized("UI.BuildingUnlocksAtLevel", name, mapObject.GetFarmMinLevel());
	}
}
