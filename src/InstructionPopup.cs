using UnityEngine.UI;

/// <summary>
/// A short instruction: the object is a pair of a category (the title) and the text.
/// ignoreGlobalBehaviour keeps the popup up while the game would close panels by itself.
/// </summary>
public class InstructionPopup : Panel {
	public bool ignoreGlobalBehaviour;

	protected Text _text;

	protected override void Awake() {
		base.Awake();
		_text = FindOrCreate<Text>("Text");
	}

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		ignoreGlobalBehaviour = false;
		dismissOutside = true;
	}

	protected override void ApplyObject(object obj) {
		Pair<string, string> instruction = (Pair<string, string>) obj;
		SetTitle(instruction.value1);
		_text.text = instruction.value2;
	}

	public override bool IsPriorityPanel() {
		return ignoreGlobalBehaviour || base.IsPriorityPanel();
	}
}
