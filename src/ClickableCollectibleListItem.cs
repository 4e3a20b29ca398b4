using UnityEngine.EventSystems;

/// <summary>
/// Collectible card row that reacts to a tap: the card counts as seen and its tooltip opens.
/// </summary>
public class ClickableCollectibleListItem : CollectibleListItem {
	public override bool OnClick(PointerEventData eventData) {
		bool handled = base.OnClick(eventData);
		CollectibleProduct cp = tagObject as CollectibleProduct;
		if (cp != null && cp.IsRevealed()) {
			Storage.collectibles.RemoveMetadata(cp.GetType(), Storage.Metadata.NEW | Storage.Metadata.COMPLETED);
			Tooltip.Show(tooltipAnchor, cp.GetName(), cp.GetDescription());
			return true;
		}
		return handled;
	}
}
