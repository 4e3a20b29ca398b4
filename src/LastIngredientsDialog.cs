using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Asks before the last units of essential crops are used; the object is the list of those
/// ingredients.
/// </summary>
public class LastIngredientsDialog : AlertDialog {
	public LastIngredientsDialog SetCallback(Predicate<LastIngredientsDialog> callback) {
		AddCallback(d => callback(this));
		return this;
	}

	protected override void ApplyObject(object obj) {
		IEnumerable<Ingredient> ingredients = (IEnumerable<Ingredient>) obj;
		SetTitle(Utils.GetLocalized("UI.PleaseConfirm"));
		SetDefaultText(Utils.GetLocalized("UI.UseLastIngredients", string.Join(", ", ingredients.Select(i => i.product.GetName()).ToArray())));
		base.ApplyObject(obj);
	}
}
