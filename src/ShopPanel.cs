using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop, by categories (buildings, animals, decorations, products); Select opens the category
/// of a type and marks the type.
/// </summary>
public class ShopPanel : Panel {
	private static readonly Type[] CATEGORIES = {
		typeof(Building),
		typeof(Animal),
		typeof(Decoration),
		typeof(Product)
	};

	private int _category;
	private Type _selectedType;
	private Text _selection;

	protected override void Awake() {
		base.Awake();
		_selection = FindOrCreate<Text>("Selection");
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.Shop.Title"));
		_selection.text = _selectedType == null ? null : UIController.GetSpriteName(_selectedType);
	}

	/// <summary>
	/// Opens the category the type belongs to and marks the type.
	/// </summary>
	public void Select(Type type) {
		int category = Array.FindIndex(CATEGORIES, c => c.IsAssignableFrom(type));
		_category = Mathf.Max(0, category);
		_selectedType = type;
		Refresh();
	}

	public void ShowAndSelect(Type type) {
		_selectedType = type;
		Show();
		Select(type);
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_selectedType = null;
	}

	public int category {
		get { return _category; }
	}

	public Type selectedType {
		get { return _selectedType; }
	}
}
