/*
 * Lists the items of the active time-limited discount as icon and count pairs, filling pre-made
 * image and text slots in item order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialPackItemsView : View
{
    private Image[] _itemsImages;
    private Text[] _itemsCounts;

    private IAPDiscount _discount;


    public void Awake()
    {
        // Slots are taken in hierarchy order and all hidden, so only slots that ApplyObject fills
        // become visible.
        _itemsImages = transform.Find("Items").GetComponentsInChildren<Image>();
        _itemsCounts = transform.Find("Items").GetComponentsInChildren<Text>();

        _itemsImages.ForEach(img => img.gameObject.SetActive(false));
        _itemsCounts.ForEach(itm => itm.gameObject.SetActive(false));
    }

    protected override void ApplyObject(object obj)
    {
        // The passed object is ignored; the discount comes from the offers manager, and it needs
        // at least as many slots as items.
        _discount = GameController.timeLimitedOffersManager.activeDiscount;
        for (var i = 0; i < _discount.item.items.Count; i++)
        {
            var pc = _discount.item.items[i];

            _itemsImages[i].gameObject.SetActive(true);
            _itemsCounts[i].gameObject.SetActive(true);
            
            if (typeof(TreasureChestProduct).IsAssignableFrom(pc.product.GetType()))
            {
                // Chests take their sprite from the chest type name; other products use their type
                // and, unless special, get a Shadow.
                UIController.DisplaySprite(((TreasureChestProduct)pc.product).GetChestType().ToString(), _itemsImages[i]);
            }
            else
            {
                UIController.DisplaySprite(pc.product.GetType(), _itemsImages[i]);
                if (!typeof(SpecialProduct).IsAssignableFrom(pc.product.GetType()))
                {
                    Utils.GetOrAddComponent<Shadow>(_itemsImages[i].gameObject);
                }
            }
            // For example, a count of 3 shows as "x 3".
            _itemsCounts[i].text = string.Format("x {0}", pc.count);
        }
    }
}
