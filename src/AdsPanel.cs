using UnityEngine.UI;

/// <summary>
/// Offers a rewarded ad at a point of the game; the watch button is live only while an ad is
/// available.
/// </summary>
public class AdsPanel : Panel {
	private AdsPoint _adsPoint;
	private Text _description;
	private Button _watchButton;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_watchButton = FindOrCreate<Button>("WatchButton");
	}

	protected override void ApplyObject(object obj) {
		_adsPoint = (AdsPoint) obj;
		SetTitle(Utils.GetLocalized("UI.Reward"));
		LazyUpdate();
	}

	protected override void LazyUpdate() {
		bool available = AdManager.instance.IsRewardedAdAvailable();
		_watchButton.interactable = available;
		_description.text = Utils.GetLocalized(available ? "Panel.Ads." + _adsPoint : "UI.NoAds");
	}
}
