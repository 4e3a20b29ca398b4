using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text with a checked state, drawn in checkedColor when checked and in its own colour otherwise;
/// a "Check" child, when there is one, is shown only while checked.
/// </summary>
public class CheckableText : Text {
	public Color checkedColor = Colors.NEGATIVE;

	private bool _isChecked;
	private Color _uncheckedColor;
	private bool _uncheckedColorKept;

	public bool isChecked {
		get { return _isChecked; }
		set {
			if (!_uncheckedColorKept) {
				_uncheckedColor = color;
				_uncheckedColorKept = true;
			}
			_isChecked = value;
			color = value ? checkedColor : _uncheckedColor;
			Transform check = transform.Find("Check");
			if (check != null) {
				check.gameObject.SetActive(value);
			}
		}
	}
}
