/*
 * Lists the store's gem packs on this view's child buttons in order. Each button shows the pack
 * sprite, the gem icon, the amount and the localized price. A click hands the pack to the
 * enclosing CurrencyShopPanel, which starts the store purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GemsShopView : View {
    private Currency _currency;
    private Button[] _currencyButtons;
    private IAPSaleManager _saleManager;

    public void Awake() {
        _currency = Currency.Gems;
        _currencyButtons = GetComponentsInChildren<Button>();
    }

    private void BuyCurrencyItem(VirtualItem virtualItem) {
        // The panel is looked up at click time, so this view must sit under a CurrencyShopPanel.
        GetComponentInParent<CurrencyShopPanel>().BuyItem(virtualItem);
    }

    protected override void ApplyObject(object obj) {
        (obj as Panel).SetTitle(Utils.GetLocalized("Panel.IAP.GemsPacks"));

        // One button per pack by index, so there must be at least as many child Buttons as packs
        // returned.
        List<VirtualItem> itemList = GameController.store.GetGemPacks();

        for (int i = 0; i < itemList.Count; i++) {
            VirtualItem virtualItem = itemList[i];
            SetupCurrencyButton(_currencyButtons[i], virtualItem, i);
        }
    }

    private void SetupCurrencyButton(Button item, VirtualItem virtualItem, int index) {
        // Display CurrencyItem image
        UIController.DisplaySprite(virtualItem.id, item.transform.Find("CurrencyItem").GetComponent<Image>());

        // Display CurrencyIcon image
        UIController.DisplaySprite(_currency.ToSpritePath(), item.transform.Find("CurrencyIcon").GetComponent<Image>());

        // Display Amount value
        Text amountText = item.transform.Find("Amount").GetComponent<Text>();
        amountText.text = virtualItem.amount.ToString();

        // Display price
        bool onSale = false;
        item.transform.Find("PriceOnSale").gameObject.SetActive(onSale);
        item.transform.Find("Price").gameObject.SetActive(!onSale);

        if (onSale) {
            float p = virtualItem.price / _saleManager.activeSale.priceDrop;
            p = Utils.RoundPrice99(p);

            string realVal = ToSafeString(p, virtualItem.priceLocalized);
            string oldVal = ToSafeString(virtualItem.price, virtualItem.priceLocalized);
            realVal = virtualItem.priceLocalized.Replace(oldVal, realVal);
            item.transform.Find("PriceOnSale/Old").GetComponent<Text>().text = realVal;

            item.transform.Find("PriceOnSale/New").GetComponent<Text>().text = virtualItem.priceLocalized;
        } else {
            item.transform.Find("Price/Text").GetComponent<Text>().text = virtualItem.priceLocalized;
        }

        Button button = item.GetComponent<Button>();

        Utils.SetListener(button.onClick, () => BuyCurrencyItem(virtualItem));

        // Only the fourth and sixth buttons (index 3 and 5) get ribbon labels; other ribbons keep
        // whatever text the prefab has.
        if (index == 3) {
            item.transform.Find("Ribbon/Text").GetComponent<Text>().text = Utils.GetLocalized("UI.Popular");
        } else if (index == 5) {
            item.transform.Find("Ribbon/Text").GetComponent<Text>().text = Utils.GetLocalized("UI.Bargain");
        }
    }

    /// <summary>
    /// Formats the price with the float's default ToString, then matches its decimal separator to
    /// the localized string: 4.99 against "4,99 €" becomes "4,99", and a comma is swapped back to a
    /// dot when the localized text uses dots.
    /// </summary>
    private string ToSafeString(float price, string localized) {
        string p = price.ToString();

        if (localized.Contains(",")) {
            p = p.Replace(".", ",");
        } else if (localized.Contains(".")) {
            p = p.Replace(",", ".");
        }

        return p;
    }
}
