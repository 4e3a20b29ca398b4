/*
 * Fills a tools pack view from an IAPDiscount. A chest sets the chest image and count,
 * SpecialProduct items go into CurrencyTools slots, and other products go into OtherTools slots.
 * Every child of both containers is deactivated first, clearing what a previous call displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCurrencyToolsPackView : ToolsPackView {
    private Transform _chest;
    private Text _chestCount;

    private Transform _currencyTools;
    private Transform _otherTools;

    protected override void Awake() {
        base.Awake();

        _chest = transform.Find("TreasureChest/Image");
        _chestCount = transform.Find("TreasureChest/Count").GetComponent<Text>();
        _currencyTools = transform.Find("CurrencyTools");
        _otherTools = transform.Find("OtherTools");
    }

    protected override void ApplyObject(object obj) {
		IAPDiscount ev = obj as IAPDiscount;

        // Hide all tools
        _currencyTools.ForEach(t => t.gameObject.SetActive(false));
        _otherTools.ForEach(t => t.gameObject.SetActive(false));

        int currencyToolsIndex = 0;
        int otherToolsIndex = 0;
        foreach (ProductCount pc in ev.item.items) {
            if (pc.product is TreasureChestProduct) {
                TreasureChest.SetImage(((TreasureChestProduct)pc.product).GetChestType(), _chest);
                _chestCount.text = pc.count.ToString();
            } else if (pc.product is SpecialProduct) {
                // Post-increment gives each item of a group the next slot: the first
                // SpecialProduct gets index 0, the second gets 1, and so on.
                DisplayProduct(pc, _currencyTools, currencyToolsIndex++);
            } else {
                DisplayProduct(pc, _otherTools, otherToolsIndex++);
            }
		}		
    }

    protected override bool UpdateSelf() { return false; }
}
