using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Lists ingredients, one line each: the product and the text formatter makes of it (the count
/// by default). The object is the ingredients.
/// </summary>
public class IngredientsView : View {
	public Func<Ingredient, string> formatter = i => i.count.ToString();

	private Text _text;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
	}

	protected override void ApplyObject(object obj) {
		IEnumerable<Ingredient> ingredients = (IEnumerable<Ingredient>) obj;
		_text.text = string.Join("\n", ingredients.Select(i => string.Format("{0} {1}", i.product.GetName(), formatter(i))).ToArray());
	}
}
