using UnityEngine.UI;

/// <summary>
/// Tells that the pets' quest waits for a later time (the quest is waiting for priority).
/// </summary>
public class PetsUpcomingPanel : Panel {
	private Text _description;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
	}

	protected override void ApplyObject(object obj) {
		Quest quest = (Quest) obj;
		SetTitle(Utils.GetLocalized(quest.categoryName));
		_description.text = Utils.GetLocalized("Panel.Pets.Upcoming");
	}
}
