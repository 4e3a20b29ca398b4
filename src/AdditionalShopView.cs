/*
 * Builds six gem-priced offers in Awake: three treasure chests and three coin packs. It binds each
 * offer to a child Button by position. ApplyObject stores the hosting Panel in a static field,
 * which the nested offer class later uses to dismiss it. A chest offer opens a confirmation panel
 * and spends its price only when that panel's callback runs, then spawns the chest. A coin pack
 * spends at once and collects the coins. ApplyObject must run before any purchase, because both
 * paths dismiss through that stored panel.
 */
using UnityEngine.UI;

public class AdditionalShopView : View {
    private Currency _currency;
    private Button[] _currencyButtons;
    private BonusShopItem[] _bonusItems;
    /// <summary>
    /// Static so the nested BonusShopItem can reach the hosting panel without a reference to the
    /// view; ApplyObject sets it, and the last caller wins for every instance.
    /// </summary>
    private static Panel _parent;

    public void Awake() {
        // Array order matters: item i is bound to the i-th Button found under this view. Chest
        // items carry a clickAction, while coin packs pass null, which sends Buy down the
        // direct-spend branch.
        _bonusItems = new BonusShopItem[] {
            new BonusShopItem("IAP_CHEST_SILVER", TreasureChestsManager.GetTreasureChestPrice(typeof(TreasureChestSilver)), new Pair<System.Type, int>(typeof(TreasureChestSilver), 1), delegate(Pair<System.Type, int> pc) {
                // pc.value1 is the chest Type; the chest is spawned at home and the hosting panel
                // is closed.
                GameController.home.SpawnTreasureChest(pc.value1);
                _parent.Dismiss();
            }),
            new BonusShopItem("IAP_COINS_PACK1", new ProductCount(typeof(Gems), Params.GetGeneralGameParam<int>("IAP_COINS_PACK1_PRICE")), new Pair<System.Type, int>(typeof(Coins), Params.GetGeneralGameParam<int>("IAP_COINS_PACK1_AMOUNT")), null),
            new BonusShopItem("IAP_CHEST_GOLDEN", TreasureChestsManager.GetTreasureChestPrice(typeof(TreasureChestGold)), new Pair<System.Type, int>(typeof(TreasureChestGold), 1), delegate(Pair<System.Type, int> pc) {
                GameController.home.SpawnTreasureChest(pc.value1);
                _parent.Dismiss();
            }),
            new BonusShopItem("IAP_COINS_PACK2", new ProductCount(typeof(Gems), Params.GetGeneralGameParam<int>("IAP_COINS_PACK2_PRICE")), new Pair<System.Type, int>(typeof(Coins), Params.GetGeneralGameParam<int>("IAP_COINS_PACK2_AMOUNT")), null),
            new BonusShopItem("IAP_CHEST_PURPLE", TreasureChestsManager.GetTreasureChestPrice(typeof(TreasureChestPurple)), new Pair<System.Type, int>(typeof(TreasureChestPurple), 1), delegate(Pair<System.Type, int> pc) {
                GameController.home.SpawnTreasureChest(pc.value1);
                _parent.Dismiss();
            }),
            new BonusShopItem("IAP_COINS_PACK3", new ProductCount(typeof(Gems), Params.GetGeneralGameParam<int>("IAP_COINS_PACK3_PRICE")), new Pair<System.Type, int>(typeof(Coins), Params.GetGeneralGameParam<int>("IAP_COINS_PACK3_AMOUNT")), null),
        };

        // GetComponentsInChildren returns buttons in hierarchy order, and the loop below indexes
        // one per offer, so at least six child Buttons must exist.
        _currencyButtons = GetComponentsInChildren<Button>();
        _currency = Currency.Coins;

        for (int i = 0; i < _bonusItems.Length; i++) {
            BonusShopItem bonusShopItem = _bonusItems[i];
            SetupCurrencyButton(_currencyButtons[i], bonusShopItem, i);
        }
    }

    /// <summary>
    /// Chest rewards show their localized name, keyed by the reward Type's ToString(), and hide the
    /// price block; other rewards show the reward amount and the gem price.
    /// </summary>
    private void SetupCurrencyButton(Button item, BonusShopItem bonusShopItem, int index) {
        // Display CurrencyItem image
        if (typeof(TreasureChest).IsAssignableFrom(bonusShopItem.reward.value1)) {
            item.transform.Find("Amount").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(bonusShopItem.reward.value1.ToString());
            item.transform.Find("Price").gameObject.SetActive(false);
        } else {
            item.transform.Find("Amount").GetComponent<Text>().text = bonusShopItem.reward.value2.ToString();
            item.transform.Find("Price/Text").GetComponent<Text>().text = bonusShopItem.price.count.ToString();
        }

        Button button = item.GetComponent<Button>();

        Utils.SetListener(button.onClick, bonusShopItem.Buy);
    }

    /// <summary>
    /// obj must be a Panel, or the cast throws; it becomes the shared _parent used by every offer's
    /// purchase path.
    /// </summary>
    protected override void ApplyObject(object obj) {
        _parent = (Panel)obj;
        _parent.SetTitle(SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.IAP.CoinsAndChests"));
    }

    /// <summary>
    /// One offer: its price, its reward as a (Type, count) pair, and an optional action run after a
    /// successful spend.
    /// </summary>
    private class BonusShopItem {
        public string name;
        public ProductCount price;
        public Pair<System.Type, int> reward;
        public System.Action<Pair<System.Type, int>> clickAction;

        public BonusShopItem(string name, ProductCount price, Pair<System.Type, int> reward, System.Action<Pair<System.Type, int>> clickAction) {
            this.name = name;
            this.price = price;
            this.reward = reward;
            this.clickAction = clickAction;
        }

        public void Buy() {
            if (clickAction != null) {
                // Chest purchases need the current player to be the local one; otherwise only a
                // toast asking to go back is shown.
                if (GameController.playerManager.IsCurrentPlayerMe()) {
                    // The callback returns true only when the price was actually spent, and only
                    // then spawns the chest and logs the spend.
                    UIController.instance.ShowTreasureChestContentPanel(reward.value1, price, _parent, (e) => {
                        if (price.Spend()) {                                                            
                            clickAction(reward);
                            // Log the resource flow here (SPEND earn coins or buy chest)
                            MyGameAnalytics.LogResourceSpend(price, MyGameAnalytics.RESOURCE_FLOW_WAY.ExchangeForChestOrCoins, name);
                            return true;
                        }
                        return false; 
                    });
                } else {
                    UIController.ShowToastMessage(Utils.GetLocalized("UI.GoBackToFarm"));
                }
            } else if (price.Spend()) {
                // This local shadows the reward field; it is rebuilt as a ProductCount from the
                // reward type and amount so it can be collected with animation.
                ProductCount reward = new ProductCount(this.reward.value1, this.reward.value2);
                reward.CollectAndAnimate();            
                // Log the resource flow here (SPEND earn coins or buy chest)
                MyGameAnalytics.LogResourceSpend(price, MyGameAnalytics.RESOURCE_FLOW_WAY.ExchangeForChestOrCoins, name);

                _parent.Dismiss();
            }
        }
    }
}
