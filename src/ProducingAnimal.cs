using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A farm animal that lives in an AnimalBuilding: fed with the building's feed it makes the
/// building's product, which the player then collects.
/// </summary>
public abstract class ProducingAnimal : FarmAnimal
{
	private AnimalBuilding _building;
	private AnimalProductionController _productionController;
	private GameObject _productionCloud;

	protected override void Awake()
	{
		_productionController = Utils.GetOrAddComponent<AnimalProductionController>(gameObject);
		Transform cloud = transform.Find("ProductionCloud");
		_productionCloud = cloud != null ? cloud.gameObject : null;
		base.Awake();
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		_productionController.RestoreState();
		RefreshProductionCloudState(GameController.settings.showAnimalProductionClouds);
	}

	public AnimalBuilding building
	{
		get { return _building; }
		set
		{
			_building = value;
			movement.home = value.transform.position;
		}
	}

	public AnimalProductionController productionController
	{
		get { return _productionController; }
	}

	public Type GetProductType()
	{
		return _building.GetProductType();
	}

	/// <summary>
	/// The feed this animal eats, as a product instance.
	/// </summary>
	public Product GetFood()
	{
		return Product.FromType<Product>(_building.GetFeedType());
	}

	/// <summary>
	/// Only an idle animal can eat: one feed makes one product.
	/// </summary>
	public bool CanEat()
	{
		return _productionController.IsIdle();
	}

	/// <summary>
	/// Starts making the building's product. The feed itself is taken from the storage by the
	/// caller.
	/// </summary>
	public override void Eat(Food food = null)
	{
		if (!CanEat())
		{
			return;
		}
		_productionController.StartProduction(RecipesManager.GetRecipe(GetProductType()));
		base.Eat(food);
	}

	/// <summary>
	/// Moves the ready product to the storage; a full storage leaves it on the animal.
	/// </summary>
	public bool CollectProduct()
	{
		Recipe recipe = _productionController.currentRecipe;
		if (_productionController.CollectProducedGood(true))
		{
			UIController.ShowProductToast(recipe.reward.items, transform.position);
			RefreshProductionCloudState(GameController.settings.showAnimalProductionClouds);
			return true;
		}
		UIController.ShowToastMessage(Utils.GetLocalized("UI.StorageFull"));
		return false;
	}

	public string FormatProductionTimeLeft()
	{
		if (_productionController.IsInProduction())
		{
			return Utils.TimeSpanFromSeconds(_productionController.GetSecondsLeft()).FormatCompact();
		}
		if (_productionController.IsProductReady())
		{
			return Utils.GetLocalized("UI.Ready");
		}
		return Utils.GetLocalized("UI.Hungry");
	}

	/// <summary>
	/// The cloud over the animal shows a ready product, when the player has clouds switched on.
	/// </summary>
	public void RefreshProductionCloudState(bool show)
	{
		if (_productionCloud != null)
		{
			_productionCloud.SetActive(show && _productionController.IsProductReady());
		}
	}

	/// <summary>
	/// A new animal from the shop goes into a built building of its kind with room for it.
	/// </summary>
	protected override bool CanTakePlace()
	{
		return FindBuildingUnder() != null;
	}

	private AnimalBuilding FindBuildingUnder()
	{
		Vector3 position = hoverPosition;
		foreach (Building b in GameController.buildings)
		{
			AnimalBuilding animalBuilding = b as AnimalBuilding;
			if (animalBuilding != null && animalBuilding.constructionReady && animalBuilding.CanAssign(GetType())
				&& animalBuilding.GetBounds().ContainsXZ(position.x, position.z))
			{
				return animalBuilding;
			}
		}
		return null;
	}

	/// <summary>
	/// A bought animal moves into the building it was dropped on, at a free spot there; it is
	/// counted on the farm first, so the building sets the shop's next price from the new count.
	/// </summary>
	protected override void OnBought()
	{
		AnimalBuilding animalBuilding = FindBuildingUnder();
		Vector3 spot;
		if (animalBuilding.FindFreeSpot(this, out spot))
		{
			transform.position = spot;
		}
		base.OnBought();
		animalBuilding.AssignAnimal(this);
	}

	public float GetSnapSize()
	{
		return Map.SECTOR_SIZE;
	}

	/// <summary>
	/// A frozen animal (its building is being dragged) stops walking and animating.
	/// </summary>
	public void SetFreeze(bool freeze)
	{
		movement.Stop();
		movement.enabled = !freeze;
		if (_animator != null)
		{
			_animator.enabled = !freeze;
		}
		if (!freeze)
		{
			movement.home = _building.transform.position;
			movement.Walk();
		}
	}

	/// <summary>
	/// A tap opens the animal's panel, or collects its ready product.
	/// </summary>
	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		if (_productionController.IsProductReady())
		{
			CollectProduct();
		}
		else
		{
			UIController.instance.ShowAnimalInfoPanel(this, null);
		}
		return true;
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
}
