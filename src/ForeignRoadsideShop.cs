using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The stall of the farm being visited. Its info, sales and purchases come from the backend
/// unless overridden (a fake friend's stall is served locally). It loads again each time it is
/// shown, for the player being visited.
/// </summary>
public class ForeignRoadsideShop : RoadsideShop {

    private RoadsideShopInfo _infoOverride;
    private Action<Action<List<ShopBox>>> _salesFetcher;
    private Action<Player, RoadShopItem, Action<bool>> _purchaseMethod;

    /// <summary>
    /// Shown for another farm once the game runs: load that player's stall.
    /// </summary>
    private void OnEnable() {
        if (isGameLoaded) {
            Initialize(() => { });
        }
    }

    public void OverrideShopInfo(RoadsideShopInfo info) {
        _infoOverride = info;
    }

    public void OverrideSalesFetcher(Action<Action<List<ShopBox>>> fetcher) {
        _salesFetcher = fetcher;
    }

    public void OverridePurchaseMethod(Action<Player, RoadShopItem, Action<bool>> purchaseMethod) {
        _purchaseMethod = purchaseMethod;
    }

    public override void Initialize(Action callback) {
        Player player = GameController.playerManager.currentPlayer;
        if (_infoOverride != null && _infoOverride.player == player) {
            _info = _infoOverride;
            LoadSales(player, callback);
        } else {
            Backend.instance.GetShop(player, info => {
                _info = info ?? new RoadsideShopInfo { player = player, size = MyRoadsideShop.START_SIZE };
                LoadSales(player, callback);
            });
        }
    }

    private void LoadSales(Player player, Action callback) {
        if (_salesFetcher != null) {
            _salesFetcher(boxes => {
                SetItems(boxes.Where(b => b.item != null).Select(b => b.item));
                callback();
            });
        } else {
            Backend.instance.ListSales(items => {
                SetItems(items ?? new List<RoadShopItem>());
                callback();
            }, player);
        }
    }

    /// <summary>
    /// Marks the item sold once the seller's side accepted the purchase.
    /// </summary>
    public override void Buy(RoadShopItem item) {
        Player seller = _info != null ? _info.player : GameController.playerManager.currentPlayer;
        Action<bool> done = ok => {
            if (ok) {
                item.isSold = true;
                NotifyUpdate();
                Events.Trigger(GameEvent.Type.ROADSHOP_ITEM_PURCHASED, item);
            }
        };
        if (_purchaseMethod != null) {
            _purchaseMethod(seller, item, done);
        } else {
            Backend.instance.Buy(seller, item, done);
        }
    }
}
