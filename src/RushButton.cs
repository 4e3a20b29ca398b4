using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that finishes something at once for gems: pressing it spends rushPriceAmount gems and
/// calls onRush with the price; without enough gems the gems shop opens instead. With
/// useConfirmablePrice the gems are held by the product bank until the action confirms them.
/// </summary>
public class RushButton : MonoBehaviour {
	public Action<ProductCount> onRush;
	public bool useConfirmablePrice;

	private int _rushPriceAmount;
	private Text _priceText;

	private void Awake() {
		Button button = gameObject.GetOrAddComponent<Button>();
		button.onClick.SetListener(Rush);
		_priceText = GetComponentInChildren<Text>(true);
		if (_priceText == null) {
			GameObject text = new GameObject("Text");
			text.transform.SetParent(transform, false);
			_priceText = text.AddComponent<Text>();
		}
	}

	public int rushPriceAmount {
		get { return _rushPriceAmount; }
		set {
			_rushPriceAmount = value;
			_priceText.text = value.ToString();
		}
	}

	public void Rush() {
		ProductCount price = useConfirmablePrice ?
			new ConfirmableProductCount(typeof(Gems), _rushPriceAmount) :
			new ProductCount(typeof(Gems), _rushPriceAmount);
		if (price.Spend()) {
			if (onRush != null) {
				onRush(price);
			}
		} else {
			UIController.instance.ShowCurrencyShopPanel(Currency.Gems);
		}
	}
}
