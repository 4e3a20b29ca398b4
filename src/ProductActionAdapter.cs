using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Action rows for products the player can drag onto something (food, medicine, toys, wearables):
/// each row shows the product, its stock as a badge and a tooltip whose rows tooltipFormatter
/// fills.
/// </summary>
public class ProductActionAdapter : ListAdapter<Product> {
	public bool showBadges = true;

	/// <summary>
	/// Fills tooltip row index (an icon and a text) for the product of the row.
	/// </summary>
	public Action<Ingredient, Transform, int> tooltipFormatter;

	public ProductActionAdapter(IEnumerable items) : base(new List<Product>(Enumerable.Cast<Product>(items))) {
	}

	public override object GetTagObject(int position) {
		return _items[position];
	}

	public override void Bind(ListItem row) {
		Decorate(row);
	}

	protected virtual void Decorate(ListItem li) {
		Product product = (Product) li.tagObject;
		product.DisplaySprite(li.GetCachedComponent<Image>("Icon"));
		if (li.badge != null) {
			if (showBadges) {
				li.badge.badge = product.GetStorageCount().ToString();
			} else {
				li.badge.HideBadges();
			}
		}
		li.onTooltip = i => {
			if (tooltipFormatter != null) {
				Tooltip.Show(i.tooltipAnchor, product.GetName(), product.GetDescription(), 1, (index, t) => {
					tooltipFormatter(new Ingredient(product, 1), t, index);
				});
			} else {
				Tooltip.Show(i.tooltipAnchor, product.GetName(), product.GetDescription());
			}
		};
	}
}
