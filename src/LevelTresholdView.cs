using UnityEngine.UI;

/// <summary>
/// The gift a farm level threshold gives; the object is the gift.
/// </summary>
public class LevelTresholdView : View {
	private Text _text;
	private Image _image;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
		_image = FindOrCreate<Image>("Image");
	}

	protected override void ApplyObject(object obj) {
		ProductCount gift = (ProductCount) obj;
		_text.text = string.Format("{0} x{1}", gift.product.GetName(), gift.count);
		UIController.DisplaySprite(gift.type, _image);
	}
}
