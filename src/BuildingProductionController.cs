using UnityEngine;

/// <summary>
/// Production of a building: it runs only while the building is built and repaired, and every
/// level above 1 speeds it up by the building's level bonus in percent.
/// </summary>
public class BuildingProductionController : ProductionController
{
	private Building _building;

	public virtual void Awake()
	{
	}

	/// <summary>
	/// The building on the same object, looked up on first use (subclasses may skip base.Awake).
	/// </summary>
	protected Building building
	{
		get
		{
			if (_building == null)
			{
				_building = GetComponent<Building>();
			}
			return _building;
		}
	}

	protected virtual int GetBuildingLevel()
	{
		return building.currentLevel;
	}

	public override bool CanProduce()
	{
		return building.IsRepaired();
	}

	public override float GetProducingObjectsHeight()
	{
		return building.GetBounds().size.y;
	}

	public override void OnProgress(float progress)
	{
	}

	public override void OnProductionReady(Recipe producedGood)
	{
	}

	/// <summary>
	/// For example a level bonus of 10 makes level 3 produce at 1.2 times the speed.
	/// </summary>
	public override float GetProductionSpeedMultiplier()
	{
		return 1f + (GetBuildingLevel() - 1) * building.levelBonus / 100f;
	}

	/// <summary>
	/// A finished product goes to the storage with the collect animation.
	/// </summary>
	protected override void OnProductionFinalized(Recipe result)
	{
		result.reward.items.ForEach(pc => pc.CollectAndAnimate(transform.position));
	}

	/// <summary>
	/// The building's level bonuses (shorter time, more experience) apply to the recipe.
	/// </summary>
	protected override void ApplyBonuses(Recipe recipe)
	{
		base.ApplyBonuses(recipe);
		ApplyBonuses(recipe, building.bonuses, building.GetType());
	}

	/// <summary>
	/// Shortens the recipe by the time bonuses (seconds) and adds the experience bonuses that the
	/// manager holds for the building type.
	/// </summary>
	public static void ApplyBonuses(Recipe recipe, BonusesManager bonuses, System.Type buildingType)
	{
		int timeCut = (int)bonuses.GetBonusTypeCount<Time>(buildingType, recipe);
		if (timeCut > 0)
		{
			recipe.SetProductionTime(Mathf.Max(1, recipe.productionTime - timeCut));
		}
		int extraExp = (int)bonuses.GetBonusTypeCount<Experience>(buildingType, recipe);
		if (extraExp > 0)
		{
			recipe.reward.Increment(new ProductCount(typeof(Experience), extraExp));
		}
	}

	/// <summary>
	/// Finishes the current product for free.
	/// </summary>
	public void RushProduction()
	{
		RushProduction(null);
	}
}
