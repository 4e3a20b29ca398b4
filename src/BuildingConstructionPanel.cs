using UnityEngine.UI;

/// <summary>
/// Shows a building under construction with the time left; the rush button finishes it for gems.
/// </summary>
public class BuildingConstructionPanel : Panel {
	private Building _building;
	private Text _timeLeft;
	private RushButton _rushButton;

	protected override void Awake() {
		base.Awake();
		_timeLeft = FindOrCreate<Text>("TimeLeft");
		_rushButton = FindOrCreate<RushButton>("RushButton");
		_rushButton.onRush = OnRush;
	}

	protected override void ApplyObject(object obj) {
		_building = (Building) obj;
		SetTitle(_building.buildingName);
		LazyUpdate();
	}

	protected override void LazyUpdate() {
		BuildingConstructionController construction = _building.constructionController;
		_timeLeft.text = Utils.FormatTime(construction.GetSecondsLeft());
		_rushButton.rushPriceAmount = construction.GetRushPrice();
	}

	private void OnRush(ProductCount price) {
		_building.constructionController.RushConstruction(price);
		Dismiss();
	}
}
