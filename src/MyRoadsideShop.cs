using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's own stall. Goods put on sale leave the storage; a sold box pays its coins when
/// collected; an unsold sale can be cancelled for CANCEL_PRICE gems, giving the goods back. More
/// boxes are bought with gems, each costing BOX_PRICE more than the last. The last box is the
/// extender that offers the next box.
/// </summary>
public class MyRoadsideShop : RoadsideShop {

    public const int START_SIZE = 4;
    public const int MAX_SIZE = 10;
    public const int BOX_PRICE = 5;
    public const int CANCEL_PRICE = 1;

    public override void Initialize(Action callback) {
        Player player = GameController.playerManager.player;
        Backend.instance.GetShop(player, info => {
            _info = info ?? new RoadsideShopInfo { player = player, size = START_SIZE };
            if (_info.size <= 0) {
                _info.size = START_SIZE;
            }
            Backend.instance.ListSales(items => {
                SetItems(items ?? new List<RoadShopItem>());
                AddExtender();
                callback();
            });
        });
    }

    private void AddExtender() {
        if (size < MAX_SIZE) {
            _boxes.Add(new ShopBox { isExtender = true });
        }
        NotifyUpdate();
    }

    /// <summary>
    /// Puts the item on sale in its box; its goods leave the storage.
    /// </summary>
    public void Sell(RoadShopItem item) {
        if (!item.GetProductToSell().Spend()) {
            return;
        }
        _boxes[item.boxIndex].item = item;
        NotifyUpdate();
        Events.Trigger(GameEvent.Type.ROADSHOP_ITEM_ON_SALE, item);
        Backend.instance.Sell(item, saved => {
            if (saved != null) {
                item.id = saved.id;
            }
        });
    }

    /// <summary>
    /// Empties the box of a sold item whose coins were collected, and takes it off the backend.
    /// </summary>
    public void CompleteSale(RoadShopItem item) {
        ShopBox box = FindBox(item);
        if (box != null) {
            box.item = null;
        }
        NotifyUpdate();
        Events.Trigger(GameEvent.Type.ROADSHOP_ITEM_SOLD, item);
        Backend.instance.CancelSale(item, ok => { });
    }

    public ProductCount GetCancelPrice() {
        return new ProductCount(typeof(Gems), CANCEL_PRICE);
    }

    /// <summary>
    /// Takes the item off sale for the cancel price, giving its goods back; false when not paid
    /// or the goods do not fit the storage.
    /// </summary>
    public bool CancelSale(RoadShopItem item) {
        ProductCount goods = item.GetProductToSell();
        if (!goods.CanCollect() || !GetCancelPrice().Spend()) {
            return false;
        }
        goods.Collect();
        ShopBox box = FindBox(item);
        if (box != null) {
            box.item = null;
        }
        NotifyUpdate();
        Events.Trigger(GameEvent.Type.ROADSHOP_ITEM_SALE_CANCELLED, item);
        Backend.instance.CancelSale(item, ok => { });
        return true;
    }

    /// <summary>
    /// Gems for the next box: BOX_PRICE for the first bought, twice that for the second, ...
    /// </summary>
    public int GetNextShoppingBoxPrice() {
        return BOX_PRICE * (size - START_SIZE + 1);
    }

    /// <summary>
    /// Adds one more box before the extender for the price the rush button spent, and confirms
    /// that price (held by the product bank) once the backend has the upgrade.
    /// </summary>
    public void BuyAnotherShoppingBox(ProductCount price) {
        if (size >= MAX_SIZE) {
            return;
        }
        _info.size++;
        _boxes.RemoveAll(b => b.isExtender);
        _boxes.Add(new ShopBox());
        AddExtender();
        Events.Trigger(GameEvent.Type.ROADSHOP_SHOP_UPGRADED, this);
        Backend.instance.UpgradeShop(_info, ok => {
            if (ok && price is ConfirmableProductCount) {
                ((ConfirmableProductCount)price).Confirm();
            }
        });
    }

    /// <summary>
    /// Buying from one's own stall is not possible.
    /// </summary>
    public override void Buy(RoadShopItem item) {
    }

    /// <summary>
    /// The farm state is reloaded: the stall is loaded again from the backend.
    /// </summary>
    public void OnReloadState() {
        _boxes.Clear();
        NotifyUpdate();
        Initialize(() => { });
    }
}
