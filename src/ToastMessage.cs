using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short text that rises from a point of the screen and fades away.
/// </summary>
public class ToastMessage : MonoBehaviour {
	public const float DURATION = 2f;
	public const int DEFAULT_FONT_SIZE = 16;
	public const int BONUS_FONT_SIZE = 20;

	/// <summary>
	/// Canvas units the toast rises over its life.
	/// </summary>
	public const float RISE = 60f;

	protected Text _text;

	protected virtual void Awake() {
		_text = gameObject.GetOrAddComponent<Text>();
		_text.fontSize = DEFAULT_FONT_SIZE;
	}

	/// <summary>
	/// Creates a toast with the text and hands it to the callback to be set up and shown.
	/// </summary>
	public static void Create(string text, Action<ToastMessage> callback) {
		callback(New<ToastMessage>(text));
	}

	public static void Show(string text, Vector3 position) {
		New<ToastMessage>(text).Show(position);
	}

	/// <summary>
	/// A toast in the bonus style (larger text).
	/// </summary>
	public static void ShowBonus(string text, Vector3 position, Action<ToastMessage> callback) {
		ToastMessage toast = New<ToastMessage>(text);
		toast.fontSize = BONUS_FONT_SIZE;
		callback(toast);
	}

	protected static T New<T>(string text) where T : ToastMessage {
		T toast = new GameObject(typeof(T).Name).AddComponent<T>();
		toast._text.text = text;
		return toast;
	}

	/// <summary>
	/// Shows the toast at a screen position, or a world position with isWorldPosition.
	/// </summary>
	public virtual void Show(Vector3 position, bool isWorldPosition = false, Canvas canvas = null) {
		if (canvas == null) {
			canvas = UIController.canvas;
		}
		transform.SetParent(canvas.transform, false);
		transform.position = isWorldPosition ?
			UIController.WorldToCanvasPoint(position, canvas) :
			UIController.ScreenToCanvasPoint(position, canvas);
		StartCoroutine(Rise(canvas));
	}

	private IEnumerator Rise(Canvas canvas) {
		Vector3 start = transform.position;
		Color color = _text.color;
		float time = 0;
		while (time < DURATION) {
			time += Time.deltaTime;
			float t = Mathf.Clamp01(time / DURATION);
			transform.position = UIController.TranslateByPixels(start, new Vector2(0, RISE * t), canvas);
			_text.color = new Color(color.r, color.g, color.b, 1 - t);
			yield return null;
		}
		Destroy(gameObject);
	}

	public int fontSize {
		get { return _text.fontSize; }
		set { _text.fontSize = value; }
	}

	public string text {
		get { return _text.text; }
	}
}
