using UnityEngine.UI;

/// <summary>
/// The farm's love: the animals' hearts and the daily reward that love brings; the hint explains
/// it.
/// </summary>
public class AnimalsPanel : Panel {
	private Text _hours;

	protected override void Awake() {
		base.Awake();
		_hours = FindOrCreate<Text>("HoursToReward");
		FindOrCreate<Button>("HelpButton").onClick.SetListener(() => UIController.instance.ShowLoveHintPanel(this, true));
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.Animals.Title"));
		_hours.text = string.Format(Utils.GetLocalized("UI.Wait") + "h", GameController.farmLoveController.hoursToDailyReward);
	}
}
