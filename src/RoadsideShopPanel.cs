/*
 * Shows the boxes of a roadside shop as rows in a list and handles clicks on them. Show subscribes
 * to the shop's update event and refreshes on each update, and OnDismiss unsubscribes. Each row is
 * one of three kinds: an extender slot that buys another box, an item with its icon, quantity and
 * either its price or a sold label, or an empty slot. On the player's own shop, a click opens the
 * sale creator, collects a sold item's coins, or offers to cancel a sale. On another player's
 * shop, a click buys an unsold item when the farm level and storage allow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class RoadsideShopPanel : ListViewPanel {
	private Player _player;
	private int _currentBoxIndex;
	private RoadsideShop _shop;

	private List<ShopBox> _boxes = new List<ShopBox>();
	
	public override View Show(object obj, Transform parent) {
		_shop = obj as RoadsideShop;
		// The handler is removed before it is added, so calling Show again for the same shop still
		// leaves only one subscription.
		_shop.onUpdate -= OnShopUpdate;
		_shop.onUpdate += OnShopUpdate;
		// This stores the player whose shop is shown, and HasValidState later compares it with the
		// current player.
		_player = GameController.playerManager.currentPlayer;
		return base.Show(obj, parent);
	}

	protected override void ApplyObject(object obj) {
        SetTitle(Utils.GetLocalized("Building.MyRoadsideShop"));
		// GetList returns this list of boxes, which is fetched from the shop again each time an
		// object is applied.
		_boxes = (obj as RoadsideShop).GetBoxes();
		base.ApplyObject(obj);
	}

	protected override bool UpdateSelf() {
		return false;
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_boxes.Clear();
		// Once the handler is removed, updates that arrive after closing no longer call Refresh.
		_shop.onUpdate -= OnShopUpdate;
	}

	private void OnShopUpdate(RoadsideShop shop) {
		Refresh();
	}

	private void OnSaleCreated(RoadShopItem item) {
		// The index comes from the row clicked most recently in OnItemClick, so the new sale goes
		// into that box.
		item.boxIndex = _currentBoxIndex;
		(_shop as MyRoadsideShop).Sell(item);
	}

	private bool IsSelfShop() {
		// The result is true when the shown player is the local player, and only then do owner
		// actions apply.
		return _player.id.Equals(GameController.playerManager.player.id);
	}

	private bool HasValidState() {
		// The result is false when there is no current player or when the current player has
		// changed since Show.
		return GameController.playerManager.currentPlayer != null && _player.id == GameController.playerManager.currentPlayer.id;
	}

	private void ExpandShop(ProductCount price) {
		if(!BackendManager.instance.IsServerAvailable()) {
			UIController.instance.ShowOfflineAlert();
			Dismiss();
			return;
		}
		var shop = _shop as MyRoadsideShop;
		shop.BuyAnotherShoppingBox(price);
	}

	protected override IEnumerable GetList(object obj) {
		return _boxes;
	}

	protected override string GetRowPrefabName() {
		return "Prefabs/UI/RoadsideShop/ShopBox";
	}

	protected override void OnCreateRow(ListItem row, object forObject) {
		UpdateRow(row);
	}

	protected override void UpdateRow(ListItem item) {
		var box = (ShopBox)item.tagObject;
		// Extender rows hide the box contents and show only the expand button.
		item.GetCachedComponent<Transform>("Box").gameObject.SetActive(!box.isExtender);

		var expand = item.GetCachedComponent<RushButton>("ExpandButton");
		expand.gameObject.SetActive(box.isExtender);
		if(box.isExtender) {
			expand.useConfirmablePrice = true;
			// The button asks for confirmation of the price of the next box and then passes that
			// price to ExpandShop.
			expand.rushPriceAmount = (_shop as MyRoadsideShop).GetNextShoppingBoxPrice();
			expand.onRush = ExpandShop;
			item.onTooltip = null;
		} else if (box.item != null && !Utils.IsEmpty(box.item.type)) {
			var type = Type.GetType(box.item.type);
			var image = item.GetCachedComponent<Selectable>("Box/Image");
			
			image.gameObject.SetActive(true);
			
			UIController.DisplaySprite(type, image.targetGraphic as Image);
			// An item locks when its required level is above the farm level, for example level 12
			// at farm level 10. A locked item's tooltip shows the unlock level instead of the
			// description.
			image.interactable = box.item.requiredLevel <= GameController.farmLevel;
			if(image.interactable) {
				item.onTooltip = (li) => {
					Tooltip.Show(li.transform as RectTransform, Product.GetName(type), Product.GetDescription(type), null, type);
				};
			} else {
				var descr = string.Format(LanguageManager.Instance.GetTextValue("UI.UnlocksAtLevel"), box.item.requiredLevel);
				item.onTooltip = (li) => {
					Tooltip.Show(li.transform as RectTransform, Product.GetName(type), descr, null);
				};
			}

			item.GetCachedComponent<Text>("Box/Image/Text").text = box.item.quantity.ToString();
			// The coins are shown while the item is unsold, and the sold label replaces them once
			// it sells.
			item.GetCachedComponent<Image>("Box/Coins").gameObject.SetActive(!box.item.isSold);
			item.GetCachedComponent<Text>("Box/Coins/Text").text = box.item.price.ToString();
			item.GetCachedComponent<Text>("Box/Sold").gameObject.SetActive(box.item.isSold);
			item.GetCachedComponent<Text>("Box/Sold").text = Utils.GetLocalized("UI.Sold!");
		} else {
			// An item without a type is logged as an error and then drawn as an empty slot.
			if(box.item != null && Utils.IsEmpty(box.item.type)) {
				Debug.LogError("Item object exists, but no type field!");
			}
			item.GetCachedComponent<Selectable>("Box/Image").gameObject.SetActive(false);
			item.GetCachedComponent<Image>("Box/Coins").gameObject.SetActive(false);
			item.GetCachedComponent<Text>("Box/Sold").gameObject.SetActive(false);
			item.onTooltip = null;
		}
	}

	public override void OnItemClick(ListItem item) {
		// The offline check is skipped when the shop sets ignoreBackendState.
		if(!BackendManager.instance.IsServerAvailable() && !_shop.ignoreBackendState) {
			UIController.instance.ShowOfflineAlert();
			Dismiss();
			return;
		}
		if(!HasValidState()) {
			Dismiss();
			return;
		}
		base.OnItemClick(item);
		// OnSaleCreated reads this index later.
		_currentBoxIndex = item.index;
		var box = item.tagObject as ShopBox;
		if(IsSelfShop()) {
			if(box.isEmpty) {
				// Extender boxes count as empty, and they are handled by their own expand button.
				if(box.isExtender)
					return;
				UIController.instance.ShowSaleCreatorPanel(OnSaleCreated, this);
			} else if(box.item.isSold) {
				// The item's price is paid out as coins, and then the shop completes the sale.
				var reward = new Reward().SetCoins(box.item.price);
				reward.Collect();
				(_shop as MyRoadsideShop).CompleteSale(box.item);
			} else {
				// The dialog shows the cancel price, and its callback returns the result of
				// CancelSale.
				UIController.instance.ShowCancelSaleDialog(this, (_shop as MyRoadsideShop).GetCancelPrice(), d => {
					return (_shop as MyRoadsideShop).CancelSale(box.item);
				});
			}
		} else {
			// Only non-empty, unsold and unlocked items can be bought here.
			if (!box.isEmpty && !box.item.isSold && box.item.requiredLevel <= GameController.farmLevel) {
				
				ProductCount price = box.item.GetPrice();
				ProductCount reward = box.item.GetProductToSell();
				// Storage space is checked first, so the price is spent only when the product
				// fits. Buy runs only after Spend succeeds.
				if(reward.CanCollect()) {
					if(price.Spend()) {
						reward.CollectAndAnimate();
						_shop.Buy(box.item);
					}
				} else {
					UIController.instance.ShowStorageFullAlert(reward);
				}
			}
		}
	}
}
