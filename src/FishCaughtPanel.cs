using UnityEngine.UI;

/// <summary>
/// Shows the fish just caught: its name, weight and the experience it gave.
/// </summary>
public class FishCaughtPanel : Panel {
	private Text _weight;
	private Text _experience;

	protected override void Awake() {
		base.Awake();
		_weight = FindOrCreate<Text>("Weight");
		_experience = FindOrCreate<Text>("Experience");
		FindOrCreate<Button>("OkButton").onClick.SetListener(Dismiss);
	}

	protected override void ApplyObject(object obj) {
		Fish fish = (Fish) obj;
		SetTitle(Product.GetName(fish.GetType()));
		_weight.text = string.Format("{0:0.00} {1}", Utils.GetLocalizedWeight(fish.mass), Utils.GetLocalizedWeightUnit());
		_experience.text = string.Format("+{0}", fish.GetExperience());
	}
}
