using UnityEngine;

/// <summary>
/// The coins currency as a product: it is kept by the store inventory and flies to the coins
/// indicator of the HUD when collected.
/// </summary>
public class Coins : SpecialProduct
{
	public override Transform GetAnimationTarget()
	{
		return UIController.hud.coinsIndicator.transform;
	}

	public override int GetStorageCount()
	{
		return GameController.store.coins;
	}

	/// <summary>
	/// A coin is worth what the first coins pack asks in gems a coin.
	/// </summary>
	public override float GetGemsValue()
	{
		return Params.GetGeneralGameParam<float>("IAP_COINS_PACK1_PRICE") / Params.GetGeneralGameParam<float>("IAP_COINS_PACK1_AMOUNT");
	}

	public override bool CanCollect(int amount)
	{
		return true;
	}

	public override bool Collect(int amount)
	{
		GameController.store.coins += amount;
		Events.Trigger(GameEvent.Type.COINS_COLLECTED, amount);
		return true;
	}

	public override bool Spend(int amount)
	{
		if (GameController.store.coins < amount)
		{
			return false;
		}
		GameController.store.coins -= amount;
		Events.Trigger(GameEvent.Type.PRODUCT_REMOVED, new ProductCount(this, amount));
		return true;
	}
}
