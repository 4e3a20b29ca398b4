using System;
using UnityEngine;

/// <summary>
/// A set of checkable buttons (its children) of which one is checked; pressing a button checks it
/// and raises onTabChanged with the button and its index.
/// </summary>
public class CheckableButtonGroup : MonoBehaviour {
	public Action<CheckableButton, int> onTabChanged;

	private CheckableButton[] _buttons;
	private int _current = -1;

	/// <summary>
	/// Collected on first use, so the group works whichever component wakes first.
	/// </summary>
	private CheckableButton[] buttons {
		get {
			if (_buttons == null) {
				_buttons = GetComponentsInChildren<CheckableButton>(true);
				for (int i = 0; i < _buttons.Length; i++) {
					int index = i;
					_buttons[i].onClick.AddListener(() => SetCurrent(index, false));
				}
			}
			return _buttons;
		}
	}

	/// <summary>
	/// The buttons are collected when the group wakes, so that a press reaches the group before
	/// anything asks it for a tab; a group without buttons yet looks again on its next use.
	/// </summary>
	private void Awake() {
		if (buttons.Length == 0) {
			_buttons = null;
		}
	}

	/// <summary>
	/// Checks the button at index and raises onTabChanged when the index changes, or always with
	/// force.
	/// </summary>
	public void SetCurrent(int index, bool force) {
		if (index == _current && !force) {
			return;
		}
		_current = index;
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].isChecked = i == index;
		}
		if (onTabChanged != null) {
			onTabChanged(GetButton(index), index);
		}
	}

	/// <summary>
	/// Null for an index without a button.
	/// </summary>
	public CheckableButton GetButton(int index) {
		return index >= 0 && index < buttons.Length ? buttons[index] : null;
	}

	/// <summary>
	/// The checked index, -1 before any is checked.
	/// </summary>
	public int current {
		get { return _current; }
	}

	public int buttonCount {
		get { return buttons.Length; }
	}
}
