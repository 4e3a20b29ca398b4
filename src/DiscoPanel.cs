using UnityEngine.UI;

/// <summary>
/// The disco hummer's offer: a party for a price that raises production for its duration; while
/// the party runs the panel shows the time left.
/// </summary>
public class DiscoPanel : Panel {
	private DiscoHummer _hummer;
	private Text _description;
	private Text _price;
	private Button _startButton;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_price = FindOrCreate<Text>("StartButton/Price");
		_startButton = FindOrCreate<Button>("StartButton");
		_startButton.onClick.SetListener(StartDisco);
	}

	protected override void ApplyObject(object obj) {
		_hummer = (DiscoHummer) obj;
		SetTitle(Utils.GetLocalized("Building.DiscoHummer"));
		_price.text = _hummer.price.ToString();
		LazyUpdate();
	}

	protected override void LazyUpdate() {
		bool started = _hummer.DiscoStarted();
		_startButton.interactable = !started;
		_description.text = started ?
			Utils.FormatTime(_hummer.timeLeft) :
			Utils.GetLocalized("Panel.Disco.Description", Utils.FormatTime(_hummer.duration), UnityEngine.Mathf.RoundToInt(_hummer.productionBonus * 100));
	}

	/// <summary>
	/// Pays the price in coins and starts the party.
	/// </summary>
	public void StartDisco() {
		ProductCount price = new ProductCount(typeof(Coins), _hummer.price);
		if (price.Spend()) {
			_hummer.StartDisco();
			Dismiss();
		} else {
			UIController.instance.ShowCurrencyShopPanel(price.product);
		}
	}
}
