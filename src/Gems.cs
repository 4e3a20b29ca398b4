using UnityEngine;

/// <summary>
/// The gems currency as a product: it is kept by the store inventory and flies to the gems
/// indicator of the HUD when collected.
/// </summary>
public class Gems : SpecialProduct
{
	public override Transform GetAnimationTarget()
	{
		return UIController.hud.gemsIndicator.transform;
	}

	public override int GetStorageCount()
	{
		return GameController.store.gems;
	}

	/// <summary>
	/// A gem is worth one gem (an offer's old price sums its items' worth in gems).
	/// </summary>
	public override float GetGemsValue()
	{
		return 1;
	}

	public override bool CanCollect(int amount)
	{
		return true;
	}

	public override bool Collect(int amount)
	{
		GameController.store.gems += amount;
		Events.Trigger(GameEvent.Type.GEMS_COLLECTED, amount);
		return true;
	}

	public override bool Spend(int amount)
	{
		if (GameController.store.gems < amount)
		{
			return false;
		}
		GameController.store.gems -= amount;
		Events.Trigger(GameEvent.Type.PRODUCT_REMOVED, new ProductCount(this, amount));
		return true;
	}

	/// <summary>
	/// Spends gems through the product bank: they stay held there until the purchase is confirmed.
	/// </summary>
	public bool SpendConfirmed(int amount)
	{
		return new ConfirmableProductCount(this, amount).Spend();
	}
}
