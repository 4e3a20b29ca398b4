/*
 * Extends the chest-and-currency pack view with decoration slots: chests go to the chest display,
 * and each PackedDecoration fills the next child of "Decorations".
 */
using UnityEngine;
using UnityEngine.UI;
public class ChestCurrencyDecorationsPackView : ChestCurrencyPackView {
    private Transform _decorations;

    protected override void Awake() {
        base.Awake();
        _decorations = transform.Find("Decorations");
    }

    protected override void ApplyObject(object obj) {
		IAPDiscount ev = obj as IAPDiscount;
        int index = 0;
        foreach (ProductCount pc in ev.item.items) {
            if (pc.product is TreasureChestProduct) {                
                DisplayChest(pc);
            } else if (pc.product is PackedDecoration && index < _decorations.childCount){
                DisplayProduct(((PackedDecoration)pc.product).type, pc.count, _decorations.GetChild(index++));
            } else {
                DisplayProduct(pc, transform.Find(pc.type.Name));
            }
		}
    }
}
