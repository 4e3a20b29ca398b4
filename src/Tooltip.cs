using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one tooltip on screen: a title, a description or a few formatted item rows, shown beside
/// the element it explains until DismissCurrent.
/// </summary>
public class Tooltip : MonoBehaviour {
	private static Tooltip _current;

	private Text _title;
	private Text _description;
	private Image _icon;
	private Transform _items;

	private void Awake() {
		_title = FindOrCreate<Text>("Title");
		_description = FindOrCreate<Text>("Description");
		_icon = FindOrCreate<Image>("Icon");
		_items = FindOrCreate<Transform>("Items");
	}

	private T FindOrCreate<T>(string name) where T : Component {
		Transform child = transform.Find(name);
		if (child == null) {
			child = new GameObject(name).transform;
			child.SetParent(transform, false);
		}
		return child.gameObject.GetOrAddComponent<T>();
	}

	/// <summary>
	/// A tooltip with a description; the icon is the sprite given, or the type's sprite.
	/// </summary>
	public static Tooltip Show(RectTransform anchor, string title, string description, Sprite icon = null, Type type = null) {
		Tooltip tooltip = Open(anchor, title, description);
		tooltip._icon.gameObject.SetActive(icon != null || type != null);
		if (icon != null) {
			tooltip._icon.sprite = icon;
		} else if (type != null) {
			UIController.DisplaySprite(type, tooltip._icon);
		}
		return tooltip;
	}

	/// <summary>
	/// A tooltip with itemCount rows below the title; formatter fills row i (an icon and a text).
	/// </summary>
	public static Tooltip Show(RectTransform anchor, string title, string description, int itemCount, Action<int, Transform> formatter) {
		Tooltip tooltip = Open(anchor, title, description);
		tooltip._icon.gameObject.SetActive(false);
		for (int i = 0; i < itemCount; i++) {
			Transform row;
			if (i < tooltip._items.childCount) {
				row = tooltip._items.GetChild(i);
			} else {
				row = new GameObject("Item" + i).transform;
				row.SetParent(tooltip._items, false);
				new GameObject("Image").AddComponent<Image>().transform.SetParent(row, false);
				new GameObject("Text").AddComponent<Text>().transform.SetParent(row, false);
			}
			row.gameObject.SetActive(true);
			formatter(i, row);
		}
		return tooltip;
	}

	private static Tooltip Open(RectTransform anchor, string title, string description) {
		if (_current == null) {
			GameObject go = new GameObject("Tooltip");
			go.transform.SetParent(UIController.canvas.transform, false);
			_current = go.AddComponent<Tooltip>();
		}
		Tooltip tooltip = _current;
		tooltip._title.text = title;
		tooltip._description.text = description;
		tooltip._description.gameObject.SetActive(!string.IsNullOrEmpty(description));
		foreach (Transform row in tooltip._items) {
			row.gameObject.SetActive(false);
		}
		tooltip.transform.position = anchor.position;
		tooltip.transform.SetAsLastSibling();
		tooltip.gameObject.SetActive(true);
		return tooltip;
	}

	public static void DismissCurrent() {
		if (_current != null) {
			_current.gameObject.SetActive(false);
		}
	}

	public static bool isShowing {
		get { return _current != null && _current.gameObject.activeSelf; }
	}

	public string title {
		get { return _title.text; }
	}

	public string description {
		get { return _description.text; }
	}
}
