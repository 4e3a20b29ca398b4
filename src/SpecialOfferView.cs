/*
 * Shows two fixed store promos, one for coins and one for tools, each as a button with name,
 * description and price. Awake fills the texts once from the store, and ApplyObject takes the
 * hosting Panel and wires the buttons so a successful purchase dismisses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferView : View
{
    private Button _coinsPromoButton;
    private Button _toolsPromoButton;
    /// <summary>
    /// Static, so every instance shares one parent and the most recent ApplyObject decides which
    /// panel is dismissed.
    /// </summary>
    private static Panel _parent;

    public void Awake()
    {
        _coinsPromoButton = transform.Find("CoinsPromoButton").GetComponent<Button>();
        _toolsPromoButton = transform.Find("ToolsPromoButton").GetComponent<Button>();

        var coins = GameController.store.coinsPromo;
        var tools = GameController.store.toolsPromo;

        _coinsPromoButton.transform.Find("Amount").GetComponent<Text>().text = coins.GetName();
        _toolsPromoButton.transform.Find("Amount").GetComponent<Text>().text = tools.GetName();

        _coinsPromoButton.transform.Find("Image/Text").GetComponent<Text>().text = coins.description;
        _toolsPromoButton.transform.Find("Image/Text").GetComponent<Text>().text = tools.description;

        _coinsPromoButton.transform.Find("Price/Text").GetComponent<Text>().text = coins.price.count.ToString();
        _toolsPromoButton.transform.Find("Price/Text").GetComponent<Text>().text = tools.price.count.ToString();
    }

    protected override void ApplyObject(object obj)
    {
        _parent = (Panel) obj;
        _parent.SetTitle(Utils.GetLocalized("UI.Bargain"));

        // The promos are read from the store when clicked, not when wired.
        Utils.SetListener(_coinsPromoButton.onClick, () => { BuyItemAndClose(GameController.store.coinsPromo); });
        Utils.SetListener(_toolsPromoButton.onClick, () => { BuyItemAndClose(GameController.store.toolsPromo); });
    }

    private void BuyItemAndClose(StoreInventory.InternalPromo promo)
    {
        // The panel closes only when BuyItem reports success.
        if (promo.BuyItem())
            _parent.Dismiss();
    }
}
