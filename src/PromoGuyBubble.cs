/*
 * Speech bubble anchored to a visitor's model that animates a randomly picked localized promo
 * line, naming decorations or treasure chests according to the active promo.
 */
using UnityEngine;

public class PromoGuyBubble : FloatingBubble
{
	private TextSpeechAnimator _text;

	private string _currentPromoItemsName;

	protected override void Awake()
	{
		base.Awake();
		_text = GetComponentInChildren<TextSpeechAnimator>();
		dismissOutside = false;
		ignoreGlobalBehaviour = true;
	}

	protected override void ApplyObject(object obj)
	{
		base.ApplyObject(obj);
		_currentPromoItemsName = ((!GameController.promoGuyStand.eventController.activePromo.IsDecorationsPromo()) ? Utils.GetLocalized("Product.TreasureChests") : Utils.GetLocalized("Product.Decorations"));
		// Picks one of five text keys, since the integer Range excludes its upper bound of 6.
		_text.Animate(string.Format(Utils.GetLocalized(string.Format("PromoGuy.Text{0}", Random.Range(1, 6))), _currentPromoItemsName));
	}

	protected override Transform GetAnchor(object obj)
	{
		return (obj as FarmVisitor).visitorModel.transform;
	}
}
