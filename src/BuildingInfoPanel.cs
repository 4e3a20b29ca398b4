using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating panel of a building: its name, level and the upgrade button; subclasses add actions.
/// </summary>
public class BuildingInfoPanel : FloatingPanel {
	protected Building _building;

	private Text _name;
	private Text _level;
	private Button _upgradeButton;

	protected override Transform CreateContentView() {
		Transform content = FindOrCreate<Transform>("BuildingContent");
		_name = FindOrCreate<Text>("BuildingContent/Name");
		_level = FindOrCreate<Text>("BuildingContent/Level");
		_upgradeButton = FindOrCreate<Button>("BuildingContent/UpgradeButton");
		_upgradeButton.onClick.SetListener(OnUpgradeClick);
		// Shown only by panels that have help to give.
		FindOrCreate<Button>("BuildingContent/HelpButton").gameObject.SetActive(false);
		return content;
	}

	protected override void ApplyObject(object obj) {
		_building = (Building) obj;
		_name.text = _building.buildingName;
		_level.text = Utils.GetLocalized("UI.Level", _building.currentLevel);
		_upgradeButton.gameObject.SetActive(_building.IsFurtherUpgradePossible());
		base.ApplyObject(obj);
	}

	private void OnUpgradeClick() {
		UIController.instance.ShowBuildingUpgradePanel(_building, this);
	}
}
