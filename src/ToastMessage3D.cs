using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toast with a product icon on the 3D canvas, shown over a point of the farm.
/// </summary>
public class ToastMessage3D : ToastMessage {
	private Image _icon;

	protected override void Awake() {
		base.Awake();
		GameObject icon = new GameObject("Icon");
		icon.transform.SetParent(transform, false);
		_icon = icon.AddComponent<Image>();
	}

	public static void Create(string text, Type type, Action<ToastMessage3D> callback) {
		ToastMessage3D toast = New<ToastMessage3D>(text);
		UIController.DisplaySprite(type, toast._icon);
		callback(toast);
	}

	/// <summary>
	/// The position is a world position, unless isScreenPosition.
	/// </summary>
	public override void Show(Vector3 position, bool isScreenPosition = false, Canvas canvas = null) {
		base.Show(position, !isScreenPosition, canvas == null ? UIController.canvas3D : canvas);
	}
}
