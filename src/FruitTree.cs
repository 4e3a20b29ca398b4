using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tree or bush that grows one kind of fruit again and again: a tap on ripe fruit picks it and
/// the next fruit starts growing.
/// </summary>
public abstract class FruitTree : Building
{
	private FieldProductionController _productionController;

	/// <summary>
	/// The fruit this tree grows.
	/// </summary>
	public abstract Type GetProductType();

	protected override void Awake()
	{
		_productionController = Utils.GetOrAddComponent<FieldProductionController>(gameObject);
		base.Awake();
	}

	protected override void OnGameInitialized()
	{
		base.OnGameInitialized();
		_productionController.currentRecipe = RecipesManager.GetRecipe(GetProductType());
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		if (_productionController.currentRecipe == null)
		{
			_productionController.currentRecipe = RecipesManager.GetRecipe(GetProductType());
		}
		_productionController.RestoreState();
	}

	protected override void OnBuildingReadyToUse()
	{
		base.OnBuildingReadyToUse();
		if (isGameLoaded && _productionController.IsIdle())
		{
			_productionController.StartProduction(RecipesManager.GetRecipe(GetProductType()));
		}
	}

	public ProductionController productionController
	{
		get { return _productionController; }
	}

	/// <summary>
	/// Picks the ripe fruit and starts growing the next.
	/// </summary>
	public bool Harvest()
	{
		Recipe recipe = _productionController.currentRecipe;
		if (_productionController.CollectProducedGood(true))
		{
			UIController.ShowProductToast(recipe.reward.items, transform.position);
			_productionController.StartProduction(RecipesManager.GetRecipe(GetProductType()));
			return true;
		}
		return false;
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (_productionController.IsProductReady() && GameController.farmLevel >= 1)
		{
			if (!Harvest())
			{
				UIController.ShowToastMessage(Utils.GetLocalized("UI.StorageFull"));
			}
			return true;
		}
		return base.OnClick(eventData);
	}

	public override Type GetPanelType()
	{
		return typeof(BuildingInfoPanel);
	}

	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		_productionController.WriteState(writer);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_productionController.ReadState(reader);
	}

	protected override void OnResetState()
	{
		base.OnResetState();
		_productionController.OnReset();
	}
}
