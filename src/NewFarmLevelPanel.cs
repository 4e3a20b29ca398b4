using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Celebrates a new farm level and lists the products it unlocks; the object is the level.
/// </summary>
public class NewFarmLevelPanel : Panel {
	private Text _level;
	private Text _unlocked;

	protected override void Awake() {
		base.Awake();
		_level = FindOrCreate<Text>("Level");
		_unlocked = FindOrCreate<Text>("Unlocked");
		FindOrCreate<Button>("OkButton").onClick.SetListener(Dismiss);
	}

	protected override void ApplyObject(object obj) {
		int level = (int) obj;
		SetTitle(Utils.GetLocalized("Panel.NewFarmLevel.Title"));
		_level.text = level.ToString();
		_unlocked.text = string.Join(", ", Product.GetProductsForLevel<Product>(level, p => p.GetMinLevel() == level).Select(p => p.GetName()).ToArray());
	}
}
