// The start: prefab stand-ins of the farm shop: the panel (category tabs, a list whose scrolling stops while a row is dragged out) and its row.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    static partial void RegisterShop()
    {
        Prefab(Prefabs.UI_SHOP_PANEL, p =>
        {
            // One tab a category: buildings, animals, decorations, pet shop products.
            for (int i = 0; i < 4; i++)
            {
                Part(p, "Header/Categories/Tab" + i, typeof(RectTransform), typeof(CheckableButton));
            }
            Part(p, "Header/Categories", typeof(TabGroup));
            Part(p, "Selection", typeof(Text));
            GameObject content = Part(p, "ListView/Viewport/Content", typeof(RectTransform));
            Part(p, "ListView", typeof(RectTransform), typeof(DragObjectList)).GetComponent<DragObjectList>().content = (RectTransform)content.transform;
            // The shop takes the left of the screen, beside the map (a press on it does not dismiss it).
            RectTransform rect = (RectTransform)p.transform;
            rect.anchorMin = new Vector2(0f, 0f);
            rect.anchorMax = new Vector2(0.4f, 1f);
            rect.sizeDelta = Vector2.zero;
            p.AddComponent<ShopPanel>();
        }, typeof(RectTransform));

        Prefab(Prefabs.UI_SHOP_ITEM, p =>
        {
            Part(p, "Icon", typeof(Image));
            Part(p, "Name", typeof(Text));
            Part(p, "Price", typeof(Text));
            Part(p, "Lock/Level", typeof(Text));
            Part(p, "Limit", typeof(Text));
        }, typeof(RectTransform), typeof(Image), typeof(ListItem));
    }
}
