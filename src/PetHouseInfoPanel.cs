using UnityEngine.UI;

/// <summary>
/// Names a pet house and its level; the camera lets go of it when the panel closes.
/// </summary>
public class PetHouseInfoPanel : Panel {
	private PetHouse _petHouse;
	private Text _level;

	protected override void Awake() {
		base.Awake();
		_level = FindOrCreate<Text>("Level");
	}

	protected override void ApplyObject(object obj) {
		_petHouse = (PetHouse) obj;
		SetTitle(_petHouse.buildingName);
		_level.text = Utils.GetLocalized("UI.Level", _petHouse.currentLevel);
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_petHouse.OnFocusLost();
	}
}
