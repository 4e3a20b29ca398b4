using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A field for growing crops. A tap on a grown field harvests it; a harvested field is unplowed
/// until the tractor plows it.
/// </summary>
public class Field : Building
{
	/// <summary>
	/// Index in GetRecipes of the crop that game modes plant at start; negative leaves it empty.
	/// </summary>
	public int defaultTypeIndex = -1;

	private FieldProductionController _productionController;
	private bool _plowed = true;

	protected override void Awake()
	{
		_productionController = Utils.GetOrAddComponent<FieldProductionController>(gameObject);
		base.Awake();
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		_productionController.RestoreState();
	}

	public FieldProductionController productionController
	{
		get { return _productionController; }
	}

	/// <summary>
	/// Every crop whose origin is the field, lowest unlock level first.
	/// </summary>
	public IEnumerable<Recipe> GetRecipes()
	{
		return ProductionBuilding.GetRecipesFor(typeof(Field));
	}

	public bool IsUnplowed()
	{
		return !_plowed;
	}

	public void Plow()
	{
		_plowed = true;
	}

	/// <summary>
	/// Harvests a grown crop into the storage; the field is then unplowed.
	/// </summary>
	public bool CollectProducedGood()
	{
		Recipe recipe = _productionController.currentRecipe;
		if (_productionController.CollectProducedGood(true))
		{
			UIController.ShowProductToast(recipe.reward.items, transform.position);
			_plowed = false;
			return true;
		}
		return false;
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (_productionController.IsProductReady() && GameController.farmLevel >= 1)
		{
			if (!CollectProducedGood())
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

	public override bool HasMultipleModels()
	{
		return false;
	}

	/// <summary>
	/// Order: the building data, the crop production, then whether the field is plowed.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		_productionController.WriteState(writer);
		writer.Write(_plowed);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_productionController.ReadState(reader);
		_plowed = reader.Read<bool>();
	}

	protected override void OnResetState()
	{
		base.OnResetState();
		_productionController.OnReset();
		_plowed = true;
	}
}
