/// <summary>
/// Instruction for a task of a tutorial quest: the object is a pair of the quest and the task.
/// </summary>
public class QuestInstructionPopup : InstructionPopup {
	protected override void ApplyObject(object obj) {
		Pair<Quest, Task> step = (Pair<Quest, Task>) obj;
		SetTitle(Utils.GetLocalized(step.value1.categoryName));
		_text.text = Utils.GetLocalized("Quest.Task." + step.value2.action);
	}
}
