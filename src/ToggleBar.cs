using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of toggles showing a level, like hearts of love or the level of a card.
/// </summary>
public class ToggleBar : MonoBehaviour {
	private Toggle[] _toggles;

	private Toggle[] toggles {
		get {
			if (_toggles == null) {
				_toggles = GetComponentsInChildren<Toggle>(true);
			}
			return _toggles;
		}
	}

	/// <summary>
	/// Turns on the first level toggles, e.g. level 3 of 5 gives three on and two off.
	/// </summary>
	public void SetLevel(float level) {
		int on = Mathf.RoundToInt(level);
		for (int i = 0; i < toggles.Length; i++) {
			toggles[i].isOn = i < on;
		}
	}

	/// <summary>
	/// Turns on only the toggle of the given level (counted from 1).
	/// </summary>
	public void SetLevelActive(int level) {
		for (int i = 0; i < toggles.Length; i++) {
			toggles[i].isOn = i == level - 1;
		}
	}
}
