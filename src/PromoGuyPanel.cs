using System.Linq;
using UnityEngine.UI;

/// <summary>
/// The promo guy's offer: a discount on some products; looking at it opens the shop on the first
/// of them.
/// </summary>
public class PromoGuyPanel : Panel {
	private PromoGuyEvent _promo;
	private Text _description;
	private Text _discount;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_discount = FindOrCreate<Text>("Discount");
		FindOrCreate<Button>("ShowButton").onClick.SetListener(ShowOffer);
	}

	protected override void ApplyObject(object obj) {
		_promo = (PromoGuyEvent) obj;
		SetTitle(_promo.GetTitle());
		_description.text = _promo.GetDescription();
		_discount.text = string.Format("-{0}%", _promo.discount);
	}

	public void ShowOffer() {
		Dismiss();
		UIController.instance.ShowShopPanel(_promo.items.FirstOrDefault());
	}
}
