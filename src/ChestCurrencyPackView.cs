/*
 * Shows the contents of a discounted pack. A treasure chest goes to a fixed chest image and count,
 * and every other product goes to the child named after its type. Awake caches the chest elements
 * and an optional Cards section, and subclasses reuse DisplayProduct and DisplayChest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChestCurrencyPackView : View {
    private Transform _chest;
    private Text _chestCount;

    private Transform _cards;

    protected virtual void Awake() {
        _chest = transform.Find("TreasureChest/Image");
        _chestCount = transform.Find("TreasureChest/Count").GetComponent<Text>();

        _cards = transform.Find("Cards");

        // The Cards section is optional here, so its label is localized only when present.
        if (_cards != null) {
            _cards.Find("RandomCardsLabel").GetComponent<Text>().text = Utils.GetLocalized("UI.RandomCards");
        } 
    }

    protected override void ApplyObject(object obj) {
		IAPDiscount ev = obj as IAPDiscount;
        foreach (ProductCount pc in ev.item.items) {
            if (pc.product is TreasureChestProduct) {
                DisplayChest(pc);
            } else {
                Debug.Log("Trying to show an item of type: " + pc.type.Name);
                // A child named exactly after each non-chest product type's Name must exist, or
                // element is null when DisplayProduct dereferences it.
                DisplayProduct(pc, transform.Find(pc.type.Name));
            }
		}		
    }

    protected void DisplayProduct(ProductCount pc, Transform element) {
		DisplayProduct(pc.type, pc.count, element);
	}

	protected void DisplayProduct(Type type, int count, Transform element) {
		UIController.DisplaySprite(type, element.Find("Image").GetComponent<Image>());
		// Takes the first Text under element, so the count label must come before any other Text
		// in that hierarchy.
		element.GetComponentInChildren<Text>().text = count.ToString();
	}

    protected void DisplayChest(ProductCount pc) {
		// Each chest overwrites the single chest slot, so with several chests only the last one
		// stays visible.
		TreasureChest.SetImage(((TreasureChestProduct)pc.product).GetChestType(), _chest);
        _chestCount.text = pc.count.ToString(); 
    }

    protected override bool UpdateSelf() { return false; }
}
