using UnityEngine.UI;

/// <summary>
/// The reasons to report a player, as toggles of which one is chosen.
/// </summary>
public class ReportPlayerView : View {
	private Toggle[] _options;

	private void Awake() {
		_options = GetComponentsInChildren<Toggle>(true);
	}

	protected override void ApplyObject(object obj) {
		for (int i = 0; i < _options.Length; i++) {
			_options[i].isOn = i == 0;
		}
	}

	/// <summary>
	/// The chosen reason, -1 when none is.
	/// </summary>
	public int GetCheckedOptionIndex() {
		for (int i = 0; i < _options.Length; i++) {
			if (_options[i].isOn) {
				return i;
			}
		}
		return -1;
	}
}
