using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A storage building (silo, barn, fishing storage). Its upgrade costs construction resources,
/// RESOURCES_PER_LEVEL more of each per level, and adds the building's CAPACITY to the storage.
/// </summary>
public abstract class StorageBuilding : Building
{
	public const int RESOURCES_PER_LEVEL = 2;

	public abstract Storage GetStorage();

	/// <summary>
	/// The construction resources its upgrade takes.
	/// </summary>
	protected abstract Type[] GetUpgradeResources();

	public override List<Ingredient> GetUpgradeIngredients()
	{
		int count = currentLevel * RESOURCES_PER_LEVEL;
		return GetUpgradeResources().Select(t => new Ingredient(t, count)).ToList();
	}

	public override bool IsReadyForUpgrade(int toLevel)
	{
		return toLevel > currentLevel && IsFurtherUpgradePossible() && GetUpgradeIngredients().All(i => i.CanSpend());
	}

	public int GetCapacityIncrease()
	{
		return GetParameter<int>(GetType(), Params.CAPACITY);
	}

	/// <summary>
	/// Spends the resources and raises the storage capacity by one level.
	/// </summary>
	public bool UpgradeCapacity()
	{
		if (!IsReadyForUpgrade())
		{
			return false;
		}
		RecipesManager.RemoveIngredientsFromStorage(GetUpgradeIngredients());
		GetStorage().IncreaseCapacityBy(GetCapacityIncrease());
		Upgrade();
		return true;
	}

	/// <summary>
	/// The "Indicator" child of the model shows when the storage is full.
	/// </summary>
	public void RefreshIndicator()
	{
		Transform indicator = _model != null ? _model.transform.Find("Indicator") : null;
		if (indicator != null)
		{
			indicator.gameObject.SetActive(GetStorage().fill >= 1f);
		}
	}

	public override Type GetPanelType()
	{
		return typeof(StorageBuildingUpgradePanel);
	}

	public override string GetPanelPrefab()
	{
		return Prefabs.UI_STORAGE_BUILDING_UPGRADE_PANEL;
	}

	public override bool IsMovable()
	{
		return false;
	}
}
