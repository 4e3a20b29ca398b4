using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

/// <summary>
/// A roadside stall of sale boxes. The boxes come from the backend (or an override); clicking the
/// stall opens the roadside shop panel, which listens to onUpdate.
/// </summary>
public abstract class RoadsideShop : NetworkComponent {

    protected List<ShopBox> _boxes = new List<ShopBox>();
    protected RoadsideShopInfo _info;

    public event Action<RoadsideShop> onUpdate = shop => { };

    /// <summary>
    /// Loads the shop and its sales; the callback runs once they are in.
    /// </summary>
    public abstract void Initialize(Action callback);

    /// <summary>
    /// The item was bought from this shop (price paid and goods taken by the panel).
    /// </summary>
    public abstract void Buy(RoadShopItem item);

    /// <summary>
    /// A copy of the boxes: the panel clears its list when it closes.
    /// </summary>
    public List<ShopBox> GetBoxes() {
        return new List<ShopBox>(_boxes);
    }

    public int size {
        get { return _info != null ? _info.size : _boxes.Count; }
    }

    /// <summary>
    /// Lays the items into size boxes by their box index.
    /// </summary>
    protected void SetItems(IEnumerable<RoadShopItem> items) {
        _boxes = Enumerable.Range(0, size).Select(i => new ShopBox()).ToList();
        foreach (RoadShopItem item in items) {
            if (item.boxIndex >= 0 && item.boxIndex < _boxes.Count) {
                _boxes[item.boxIndex].item = item;
            }
        }
        NotifyUpdate();
    }

    protected ShopBox FindBox(RoadShopItem item) {
        return _boxes.FirstOrDefault(b => b.item == item) ?? _boxes.FirstOrDefault(b => b.item != null && b.item.id == item.id);
    }

    protected void NotifyUpdate() {
        onUpdate(this);
    }

    public override bool OnClick(PointerEventData eventData) {
        if (base.OnClick(eventData)) {
            return true;
        }
        UIController.instance.ShowRoadsideShopPanel(this);
        return true;
    }
}
