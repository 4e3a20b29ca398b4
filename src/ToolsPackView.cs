/*
 * Lays out a tool bundle: each special product goes to the child named after its type, and every
 * other product fills the next child of "Tools", with unused children hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolsPackView : View
{
    Transform _tools;

    protected virtual void Awake()
    {
        _tools = transform.Find("Tools");
    }

    protected override void ApplyObject(object obj)
    {
        var iap = obj as IAPDiscount;
        // Every tool slot starts hidden, so slots left over from a larger bundle do not show.
        _tools.ForEach(t => t.gameObject.SetActive(false));
        var i = 0;
        foreach (var pc in iap.item.items)
        {
            if (pc.product is SpecialProduct)
                DisplayProduct(pc, transform.Find(pc.type.Name));
            else
                DisplayProduct(pc, _tools, i++);
        }
    }

    protected void DisplayProduct(ProductCount pc, Transform container, int index)
    {
        // Products beyond the number of slots are skipped without an error.
        if (index >= container.childCount) return;
        var element = container.GetChild(index);
        DisplayProduct(pc, element);
    }

    protected void DisplayProduct(ProductCount pc, Transform element)
    {
        UIController.DisplaySprite(pc.type, element.Find("Image").GetComponent<Image>());
        // Passing true also finds Text components on inactive children.
        element.GetComponentInChildren<Text>(true).text = pc.count.ToString();
        element.gameObject.SetActive(true);
    }

    protected override bool UpdateSelf()
    {
        return false;
    }
}
