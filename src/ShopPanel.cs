using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop, by categories (buildings, animals, decorations, pet shop products), one tab each: a row
/// for each item of the category that the sheets price, locked below its unlock level and greyed
/// past its instances limit. A map object's row dragged out onto the map makes the object, which
/// follows the finger and is bought where it is dropped; a product's row is bought by a tap.
/// Select opens the category of a type and brings its row into view.
/// </summary>
public class ShopPanel : ListViewPanel {
	private static readonly List<ShopCategory> CATEGORIES = new List<ShopCategory> {
		new ShopCategory(typeof(Building)),
		new ShopCategory(typeof(Animal)),
		new ShopCategory(typeof(Decoration)),
		new ShopCategory(typeof(Product)).SetSubcategories(new List<Type> { typeof(PetShopProduct) })
	};

	private static readonly Color GREYED = new Color(0.5f, 0.5f, 0.5f);

	private int _category;
	private Type _selectedType;
	private Text _selection;
	private TabGroup _tabs;
	private List<Shop.Item> _items = new List<Shop.Item>();

	protected override void Awake() {
		base.Awake();
		_selection = FindOrCreate<Text>("Selection");
		_tabs = GetComponentInChildren<TabGroup>();
		if (_tabs != null) {
			_tabs.onTabChanged = OnTabChanged;
		}
	}

	private void OnTabChanged(CheckableButton button, int index) {
		if (index != _category) {
			_category = index;
			Refresh();
		}
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.Shop.Title"));
		_selection.text = _selectedType == null ? null : UIController.GetSpriteName(_selectedType);
		if (_tabs != null && _tabs.current != _category) {
			_tabs.SetCurrent(_category, false);
		}
		_items = GetItems(CATEGORIES[_category]);
		base.ApplyObject(obj);
		int position = _items.FindIndex(i => i.type == _selectedType);
		if (position >= 0) {
			layout.ScrollToPosition(position, true);
		}
	}

	/// <summary>
	/// The items of the category that the sheets price, by unlock level and then by price.
	/// </summary>
	private static List<Shop.Item> GetItems(ShopCategory category) {
		List<Shop.Item> items;
		if (typeof(MapObject).IsAssignableFrom(category.mainCategory)) {
			items = Shop.GetProducts(i => IsInCategory(category, i.type));
		} else {
			items = Product.GetProductsOfType(category.mainCategory).Where(t => IsInCategory(category, t)).Select(t => new Shop.Item {
				type = t,
				price = new ProductCount(typeof(Gems), (int) Product.FromType<Product>(t).GetGemsValue()),
				minLevel = Product.GetMinLevel(t)
			}).ToList();
		}
		return items.OrderBy(i => i.minLevel).ThenBy(i => i.price.count).ToList();
	}

	private static bool IsInCategory(ShopCategory category, Type type) {
		return category.mainCategory.IsAssignableFrom(type)
			&& (category.subcategories == null || category.subcategories.Any(s => s.IsAssignableFrom(type)));
	}

	private static int GetCategory(Type type) {
		return CATEGORIES.FindIndex(c => IsInCategory(c, type));
	}

	protected override IEnumerable GetList(object obj) {
		return _items;
	}

	protected override string GetRowPrefabName() {
		return Prefabs.UI_SHOP_ITEM;
	}

	protected override void OnCreateRow(ListItem row, object forObject) {
		row.updating = true;
	}

	protected override void UpdateRow(ListItem row) {
		Shop.Item item = (Shop.Item) row.tagObject;
		bool isMapObject = typeof(MapObject).IsAssignableFrom(item.type);
		bool locked = GameController.farmLevel < item.minLevel;
		bool atLimit = isMapObject && !InstancesLimitManager.CanUse(item.type);

		Image icon = row.GetCachedComponent<Image>("Icon");
		UIController.DisplaySprite(item.type, icon);
		icon.color = atLimit ? GREYED : Color.white;
		row.GetCachedComponent<Text>("Name").text = Utils.GetTypeName(item.type);
		// A map object's price follows the instances the farm has and the running promotion.
		row.GetCachedComponent<Text>("Price").text = (isMapObject ? GetPrice(item.type) : item.price).count.ToString();
		row.GetCachedComponent<Text>("Lock/Level").text = item.minLevel.ToString();
		row.GetCachedComponent<Transform>("Lock").gameObject.SetActive(locked);
		row.GetCachedComponent<Text>("Limit").text = InstancesLimitManager.HasLimit(item.type)
			? string.Format("{0}/{1}", InstancesLimitManager.GetInstancesUsedFor(item.type), InstancesLimitManager.GetInstancesLimitFor(item.type))
			: null;

		// Only an unlocked map object within its limit leaves the list for the map.
		row.dragEnabled = isMapObject && !locked && !atLimit;
		row.onDragStart = OnRowDragStart;
	}

	/// <summary>
	/// A tap on an unlocked product buys one into its storage; too few gems offer the currency shop.
	/// </summary>
	public override void OnItemClick(ListItem row) {
		base.OnItemClick(row);
		Shop.Item item = (Shop.Item) row.tagObject;
		if (typeof(MapObject).IsAssignableFrom(item.type) || GameController.farmLevel < item.minLevel || !Storage.CanAdd(item.type, 1)) {
			return;
		}
		if (item.price.Spend()) {
			Storage.Add(item.type, 1);
		} else {
			UIController.instance.ShowCurrencyShopPanel(item.price.product);
		}
	}

	/// <summary>
	/// The row left the list: the object is made under the finger and follows it; the shop gets
	/// out of the way of the map.
	/// </summary>
	private void OnRowDragStart(ListItem row) {
		Shop.Item item = (Shop.Item) row.tagObject;
		int pointerId = row.trackedPointerId;
		MapObject mapObject = (MapObject) ES2UserTypeSupport.CreateComponent(item.type);
		mapObject.transform.position = Utils.PointToGround(InputModule.GetPosition(pointerId));
		Dismiss();
		mapObject.StartPurchase(GetPrice(item.type), pointerId, OnBought);
	}

	/// <summary>
	/// The shop's price of a map object, or the promo guy's discounted price while his running promotion lists it.
	/// </summary>
	private static ProductCount GetPrice(Type type) {
		PromoGuyEvent promo = GameController.promoGuyStand.eventController.activePromo;
		return promo != null && promo.items.Contains(type) ? promo.GetDiscountedPrice(type) : Shop.GetPrice(type);
	}

	/// <summary>
	/// A bought object counts against its type's limit.
	/// </summary>
	private static void OnBought(MapObject mapObject) {
		InstancesLimitManager.Use(mapObject.GetType());
	}

	/// <summary>
	/// Opens the category the type belongs to and brings its row into view.
	/// </summary>
	public void Select(Type type) {
		_category = Mathf.Max(0, GetCategory(type));
		_selectedType = type;
		Refresh();
	}

	public void ShowAndSelect(Type type) {
		_selectedType = type;
		_category = Mathf.Max(0, GetCategory(type));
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
