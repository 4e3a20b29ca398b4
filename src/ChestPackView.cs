/*
 * Shows counts for a pack made only of chests: each item's chest type selects the child named
 * after that type, whose "Count" text gets the amount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChestPackView : View {
    private Transform _cards;

    protected virtual void Awake() {
        _cards = transform.Find("Cards");
        _cards.Find("RandomCardsLabel").GetComponent<Text>().text = Utils.GetLocalized("UI.RandomCards");
    }

    protected override void ApplyObject(object obj) {
		IAPDiscount ev = obj as IAPDiscount;
        
        foreach(ProductCount pc in ev.item.items) {
            // Every item must be a TreasureChestProduct; any other product makes the as-cast null
            // and this call throws.
            Type type = (pc.product as TreasureChestProduct).GetChestType();
            Transform view = transform.Find(type.Name);
            view.Find("Count").GetComponent<Text>().text = pc.count.ToString();
        }
    }

    protected override bool UpdateSelf() { return false; }
}
