using UnityEngine.UI;

/// <summary>
/// Greets the player on a new day of play and points to the farmer's diary with the day's duties.
/// </summary>
public class NewDayPanel : Panel {
	protected override void Awake() {
		base.Awake();
		FindOrCreate<Button>("DiaryButton").onClick.SetListener(OpenDiary);
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.NewDay.Title"));
	}

	public void OpenDiary() {
		Dismiss();
		UIController.instance.ShowFarmersDiaryPanel();
	}
}
