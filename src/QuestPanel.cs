using System.Linq;
using UnityEngine.UI;

/// <summary>
/// A visitor's quest: its category and the tasks to do.
/// </summary>
public class QuestPanel : Panel {
	private Text _tasks;

	protected override void Awake() {
		base.Awake();
		_tasks = FindOrCreate<Text>("Tasks");
		FindOrCreate<Button>("OkButton").onClick.SetListener(Dismiss);
	}

	protected override void ApplyObject(object obj) {
		Quest quest = (Quest) obj;
		SetTitle(Utils.GetLocalized(quest.categoryName));
		_tasks.text = string.Join("\n", quest.tasks.Select(t => Utils.GetLocalized("Quest.Task." + t.action)).ToArray());
	}
}
