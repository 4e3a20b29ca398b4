using UnityEngine.UI;

/// <summary>
/// Announces an unlocked achievement; the object is the achievement.
/// </summary>
public class AchievementUnlockedView : View {
	private Text _text;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
	}

	protected override void ApplyObject(object obj) {
		_text.text = Utils.GetLocalized("UI.AchievementUnlocked", obj);
	}
}
