/*
 * Lets the player choose a product from a storage tab and set the quantity and price of a new
 * roadside sale. The tabs map to the silo, barn and fishing storage. Applying a storage lists its
 * products that have a positive count and selects the first one, or shows an empty message. The
 * plus and minus buttons change the quantity and price through setters that clamp them, and any
 * change of quantity resets the price to its default. The sale button passes the item to the
 * callback from SetCallback and then dismisses the panel, so SetCallback must be called before
 * that.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SaleCreatorPanel : ListViewPanel {
    [HideInInspector]
    public Button okButton;

	private RoadShopItem _item = new RoadShopItem();
    
	private Image _productIcon;
	private Text _productCountText;
	private Text _priceText;

	private Type _currentType;
	private Action<RoadShopItem> _callback;

	private TabGroup _tabs;
	private Transform _controls;
	private GameObject _emptyText;

	private IEnumerable<KeyValuePair<Type, int>> _items;

	protected override void Awake() {
		base.Awake();
		_tabs = GetComponent<TabGroup>();
		_tabs.onTabChanged = OnTabChanged;
		// Each child is looked up by a fixed path, so a renamed object in the prefab would break
		// Awake.
		_controls = transform.Find("Wrapper/Wrapper/Content/Controls");
		_emptyText = transform.Find("Wrapper/Wrapper/Content/EmptyText").gameObject;

		var container = _controls.Find("Product");
		_productIcon = container.GetComponentInChildren<Image>();
		_productCountText = container.GetComponentInChildren<Text>();

		_priceText = _controls.Find("Price/Text").GetComponent<Text>();

		Action<int> productChange = (amount) => {
			// This guard is needed because PutOnSale sets _item to null after a sale is submitted.
			if (_item == null) return;
			SetProductQuantity(_item.quantity + amount);
		};

		Action<int> priceChange = (amount) => {
			if (_item == null) return;
			SetPrice(_item.price + amount);
		};
		
		SetupPlusMinus(_controls.Find("ProductInput"), productChange);
		SetupPlusMinus(_controls.Find("PriceInput"), priceChange);

		okButton = _controls.Find("SaleButton").GetComponent<Button>();
        Utils.SetListener(okButton.onClick, PutOnSale);

		_emptyText.GetComponent<Text>().text = Utils.GetLocalized("Panel.SaleCreator.Empty");
	}

	private void OnTabChanged(CheckableButton button, int index) {
        ApplyObject(GetStorageForIndex(index));
	}

	protected override void ApplyObject(object obj) {
        SetTitle(Utils.GetLocalized("Panel.SaleCreator.Title"));

		// A new item on each apply keeps an earlier selection from carrying over.
		_item = new RoadShopItem();
		
        Storage storage;
        if (obj == null)
        {
            // When obj is null, the storage of the current tab is used.
            storage = GetStorageForIndex(_tabs.current);
        }
        else
        {
            storage = obj as Storage;
        }

		// Where is lazy, so the filter runs again each time _items is enumerated, including when
		// the list is built.
		_items = storage.GetItems().Where(pair => pair.Value > 0);
        KeyValuePair<Type, int> first = _items.FirstOrDefault();
		// A default pair has a null key, which here means that no product has a positive count.
		if (first.Key == null) {
			_controls.gameObject.SetActive(false);
            _emptyText.SetActive(true);
		} else {
            _emptyText.SetActive(false);
			_controls.gameObject.SetActive(true);
			ChangeCurrentType(first.Key, first.Value);
		}
		base.ApplyObject(obj);
	}

	public SaleCreatorPanel SetCallback(Action<RoadShopItem> callback) {
		_callback = callback;
		return this;
	}

	private void SetupPlusMinus(Transform container, Action<int> callback) {
		var button = container.Find("Minus").GetComponent<TouchInputButton>();
		button.onClick.RemoveAllListeners();
		// The minus button negates the sequential value, so a value of 3 lowers the amount by 3.
		button.onSequentialInput = (value) => { callback(-(int)value); };

		button = container.Find("Plus").GetComponent<TouchInputButton>();
		button.onClick.RemoveAllListeners();
		button.onSequentialInput = (value) => { callback((int)value); };
		
	}
    
    protected override IEnumerable GetList(object obj)
    {
        return _items;
    }

    protected override string GetRowPrefabName() 
    {
        return Prefabs.UI_STORAGE_LIST_ITEM;
    }

    protected override void OnCreateRow(ListItem row, object forObject)
    {
        UpdateRow(row);
    }

    protected override void UpdateRow(ListItem item)
    {
        KeyValuePair<Type, int> pair = (KeyValuePair<Type, int>)item.tagObject;

        UIController.DisplaySprite(pair.Key, item.GetCachedComponent<Image>("Avatar"));
        item.GetCachedComponent<Text>("Count").text = pair.Value.ToString();
        item.onTooltip = (li) => {
            Tooltip.Show(li.tooltipAnchor, Product.GetName(pair.Key), Product.GetDescription(pair.Key), null);
        };
    }

    public override void OnItemClick(ListItem item) {
		var pair = (KeyValuePair<Type, int>)item.tagObject;
		ChangeCurrentType(pair.Key, pair.Value);
	}
	
	/// <summary>
	/// The item stores only type.Name and starts at half of the stock. For example, 7 in storage
	/// gives a quantity of 3 and then the default price.
	/// </summary>
	public void ChangeCurrentType(Type type, int countInStorage) {
		_currentType = type;
		var product = Product.FromType<Product>(type);
		_item.type = type.Name;
		_item.requiredLevel = product.GetMinLevel();
        UIController.DisplaySprite(type, _productIcon);
		SetProductQuantity(countInStorage / 2);
		SetDefaultPrice();
	}

	public void SetProductQuantity(int quantity, bool maxPrice = false) {
		// The quantity is kept between 1 and the smaller of 10 and the stock. For example, asking
		// for 12 with 25 in stock gives 10.
		quantity = Mathf.Clamp(quantity, 1, Mathf.Min(10, Storage.GetCount(_currentType)));
		_item.quantity = quantity;
		_productCountText.text = quantity.ToString();
		// With maxPrice the price is the full sell value, and otherwise it is the default half.
		if(maxPrice) {
			SetPrice(Product.GetSellPrice(_currentType) * quantity);
		} else {
			SetDefaultPrice();
		}
	}

	private void SetPrice(int price) {
		// The price is kept between 1 and the full sell value of the quantity. For example, a sell
		// price of 5 and a quantity of 4 give a maximum of 20.
		price = Mathf.Clamp(price, 1, Product.GetSellPrice(_currentType) * _item.quantity);
		_item.price = price;
		_priceText.text = price.ToString();
	}

	private void SetDefaultPrice() {
		// Integer division rounds down, so a sell price of 3 and a quantity of 3 give 9 / 2 = 4.
		SetPrice(Product.GetSellPrice(_currentType) * _item.quantity / 2);
	}

	private void PutOnSale() {
		// A product must be chosen first. Because _item is nulled after the callback, further
		// clicks do nothing until ApplyObject creates a new item.
		if(_item != null && _item.type != null) {
			_item.isCover = true;
			_callback(_item);
			Dismiss();
			_item = null;
		}
	}

	private Storage GetStorageForIndex(int index)
	{
		// Index 1 is the barn, index 2 is fishing storage, and every other index, including 0, is
		// the silo.
		switch (index)
		{
			case 1: return Storage.barn;
			case 2: return Storage.fishingStorage;
			default: return Storage.silo;
		}
	}
}
