using UnityEngine.UI;

/// <summary>
/// Asks for the text on the farm gate (the farm's name).
/// </summary>
public class GateView : View {
	private InputField _input;

	private void Awake() {
		_input = GetComponentInChildren<InputField>(true);
		if (_input == null) {
			_input = FindOrCreate<InputField>("Input");
		}
	}

	protected override void ApplyObject(object obj) {
		_input.text = GameController.playerManager.player.name;
	}

	public string inputText {
		get { return _input.text; }
	}
}
