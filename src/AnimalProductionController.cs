using UnityEngine;

/// <summary>
/// Production of one farm animal: one feed starts one product, which waits on the animal until it
/// is collected (no auto finalize, no auto restart).
/// </summary>
public class AnimalProductionController : ProductionController
{
	private ProducingAnimal _animal;

	protected virtual void Awake()
	{
		_animal = GetComponent<ProducingAnimal>();
		SetAutoFinalize(false);
		SetAutoStart(false);
	}

	/// <summary>
	/// An animal produces only while it lives in a finished building.
	/// </summary>
	public override bool CanProduce()
	{
		return _animal.building != null && _animal.building.constructionReady;
	}

	public override float GetProducingObjectsHeight()
	{
		return _animal.GetBounds().size.y;
	}

	public override void OnProgress(float progress)
	{
	}

	public override void OnProductionReady(Recipe producedGood)
	{
		_animal.RefreshProductionCloudState(GameController.settings.showAnimalProductionClouds);
	}

	public override float GetProductionSpeedMultiplier()
	{
		return 1f;
	}

	protected override void OnProductionFinalized(Recipe result)
	{
		_animal.RefreshProductionCloudState(GameController.settings.showAnimalProductionClouds);
	}

	/// <summary>
	/// The building's level bonuses (shorter time, more experience) apply to each new product.
	/// </summary>
	protected override void ApplyBonuses(Recipe recipe)
	{
		base.ApplyBonuses(recipe);
		if (_animal.building != null)
		{
			BuildingProductionController.ApplyBonuses(recipe, _animal.building.bonuses, _animal.building.GetType());
		}
	}
}
