using UnityEngine.UI;

/// <summary>
/// Offers a piece of land (or another obstacle) for its price; buying it clears the obstacle, which
/// pays out its resource (experience). What the player lacks is offered for gems.
/// </summary>
public class AreaForSalePanel : Panel {
	private Obstacle _obstacle;
	private Text _price;
	private Text _reward;
	private Button _buyButton;

	protected override void Awake() {
		base.Awake();
		_price = FindOrCreate<Text>("BuyButton/Price");
		_reward = FindOrCreate<Text>("Reward");
		_buyButton = FindOrCreate<Button>("BuyButton");
		_buyButton.onClick.SetListener(Buy);
	}

	protected override void ApplyObject(object obj) {
		_obstacle = (Obstacle) obj;
		SetTitle(Utils.GetLocalized("Panel.AreaForSale.Title"));
		_price.text = _obstacle.GetPrice().count.ToString();
		_reward.text = string.Format("+{0}", _obstacle.GetResource().count);
	}

	public void Buy() {
		ProductCount price = _obstacle.GetPrice();
		if (price.Spend()) {
			_obstacle.BeginDestroy();
			Dismiss();
		} else {
			IngredientsManager.TryToUseIngredients(this, new[] { new Ingredient(price) }, Buy, false);
		}
	}
}
