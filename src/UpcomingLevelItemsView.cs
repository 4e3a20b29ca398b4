using System.Linq;
using UnityEngine.UI;

/// <summary>
/// The products a farm level unlocks; the object is the level.
/// </summary>
public class UpcomingLevelItemsView : View {
	private Text _text;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
	}

	protected override void ApplyObject(object obj) {
		int level = (int) obj;
		GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("UI.Level", level));
		_text.text = string.Join(", ", Product.GetProductsForLevel<Product>(level, p => p.GetMinLevel() == level).Select(p => p.GetName()).ToArray());
	}
}
