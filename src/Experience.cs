using UnityEngine;

/// <summary>
/// Experience as a product: collecting it raises the farm level through the farm level
/// controller, and it flies to the farm level indicator of the HUD.
/// </summary>
public class Experience : SpecialProduct
{
	public override Transform GetAnimationTarget()
	{
		return UIController.hud.farmLevelIndicator.transform;
	}

	public override int GetStorageCount()
	{
		return GameController.farmLevelController.totalExperience;
	}

	public override bool CanCollect(int amount)
	{
		return true;
	}

	public override bool Collect(int amount)
	{
		GameController.farmLevelController.AddExperience(amount);
		return true;
	}

	/// <summary>
	/// Experience cannot be spent.
	/// </summary>
	public override bool Spend(int amount)
	{
		return false;
	}
}
