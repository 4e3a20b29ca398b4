using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to rate the game; rating opens the game's store page. The object tells whether
/// it is the town variant of the request.
/// </summary>
public class RateUsPanel : Panel {
	public const string STORE_URL = "market://details?id=";

	private Text _description;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		FindOrCreate<Button>("RateButton").onClick.SetListener(Rate);
		FindOrCreate<Button>("LaterButton").onClick.SetListener(Dismiss);
	}

	protected override void ApplyObject(object obj) {
		bool town = obj is bool && (bool) obj;
		SetTitle(Utils.GetLocalized("Panel.RateUs.Title"));
		_description.text = Utils.GetLocalized(town ? "Panel.RateUs.TownDescription" : "Panel.RateUs.Description");
	}

	public void Rate() {
		Utils.OpenURL(STORE_URL + Application.identifier);
		Dismiss();
	}
}
