using UnityEngine.UI;

/// <summary>
/// Shows a Christmas gift box found on the farm; the object is the gift.
/// </summary>
public class ChristmasGiftPanel : Panel {
	private Text _description;
	private Image _image;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
		_image = FindOrCreate<Image>("Image");
		FindOrCreate<Button>("OkButton").onClick.SetListener(Dismiss);
	}

	protected override void ApplyObject(object obj) {
		ChristmasGiftBox gift = (ChristmasGiftBox) obj;
		SetTitle(Product.GetName(gift.GetType()));
		_description.text = Product.GetDescription(gift.GetType());
		UIController.DisplaySprite("Gift", _image);
	}
}
