using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A "product" that is not stored anywhere: points that fly to a UI element (a pet's status bar,
/// a score) and are shown there by its Indicator when they arrive.
/// </summary>
public class GenericHUDItem : Product {
	private readonly Transform _target;
	private readonly Sprite _sprite;

	public GenericHUDItem(Transform target, Sprite sprite) {
		_target = target;
		_sprite = sprite;
	}

	public override Transform GetAnimationTarget() {
		return _target;
	}

	/// <summary>
	/// Nothing is stored; the indicator at the target plays the arrival.
	/// </summary>
	public override bool Collect(int amount) {
		Indicator indicator = _target.GetComponentInParent<Indicator>();
		if (indicator != null) {
			indicator.Animate(new ProductCount(this, amount));
		}
		return true;
	}

	public override bool CanCollect(int amount) {
		return true;
	}

	public override bool Spend(int amount) {
		return false;
	}

	public override int GetStorageCount() {
		return 0;
	}

	public override string GetName() {
		return _target.name;
	}

	public override void DisplaySprite(Image image) {
		image.sprite = _sprite;
	}
}
