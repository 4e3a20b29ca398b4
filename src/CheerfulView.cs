using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cheer ("Great!", "Perfect!") that pops up in the middle of the screen for a moment; the level
/// (1 to 5) makes it bigger.
/// </summary>
public class CheerfulView : View {
	public const float DURATION = 1.5f;
	public const int BASE_FONT_SIZE = 24;

	private static CheerfulView _instance;

	private Text _text;
	private int _level;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
	}

	public static void Show(string text, int level) {
		if (_instance == null) {
			GameObject go = new GameObject("CheerfulView");
			go.transform.SetParent(UIController.canvas.transform, false);
			_instance = go.AddComponent<CheerfulView>();
		}
		_instance._level = level;
		_instance.Show(text);
	}

	protected override void ApplyObject(object obj) {
		_text.text = (string) obj;
		_text.fontSize = BASE_FONT_SIZE + 4 * _level;
		transform.SetAsLastSibling();
		StopAllCoroutines();
		StartCoroutine(HideAfter(DURATION));
	}

	private IEnumerator HideAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		gameObject.SetActive(false);
	}

	protected override bool UpdateSelf() {
		return false;
	}
}
