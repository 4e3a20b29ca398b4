using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Something standing in the way on the farm (tree, stone, locked area). Its ObstacleState,
/// keyed by position, remembers whether it was cleared. Clearing costs GetPrice, plays the
/// destroy animation and pays GetResource.
/// </summary>
public abstract class Obstacle : MapObject
{
	private const float DESTROY_ANIMATION_TIME = 1f;

	private ObstacleState _state;

	protected override void Awake()
	{
		base.Awake();
		Vector3 id = transform.position;
		if (!GameController.obstacles.TryGetValue(id, out _state))
		{
			_state = new ObstacleState(id, GetType());
			GameController.obstacles[id] = _state;
		}
		_state.instance = this;
		OnInstanceCreated();
	}

	public ObstacleState state
	{
		get { return _state; }
	}

	/// <summary>
	/// Runs once the obstacle is tied to its state.
	/// </summary>
	protected virtual void OnInstanceCreated()
	{
	}

	/// <summary>
	/// Data the obstacle needs back when it is restored (e.g. an area's size); none by default.
	/// </summary>
	public virtual object GetConfiguration()
	{
		return null;
	}

	public virtual void OnRestoreConfiguration(object configuration)
	{
	}

	/// <summary>
	/// What clearing the obstacle costs: by default the tool named in the Buildings sheet
	/// ("TOOL"), one unit.
	/// </summary>
	public virtual ProductCount GetPrice()
	{
		string tool = Building.GetParameter<string>(GetType(), "TOOL");
		return new ProductCount(tool != null ? Type.GetType(tool) : typeof(Hatchet), 1);
	}

	/// <summary>
	/// What clearing the obstacle gives: its EXPERIENCE from the Buildings sheet.
	/// </summary>
	public virtual ProductCount GetResource()
	{
		return new ProductCount(typeof(Experience), Building.GetParameter<int>(GetType(), Params.EXPERIENCE));
	}

	public virtual string GetPanelPrefab()
	{
		return "Prefabs/UI/ObstaclePanel";
	}

	public virtual Type GetPanelType()
	{
		return typeof(AreaForSalePanel);
	}

	public override bool IsMovable()
	{
		return false;
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		UIController.instance.ShowObstaclePanel(this);
		OnFocusGained();
		return true;
	}

	/// <summary>
	/// Pays the price and starts clearing; false when the player lacks it.
	/// </summary>
	public bool TryDestroy()
	{
		ProductCount price = GetPrice();
		if (!price.CanSpend())
		{
			return false;
		}
		price.Spend();
		BeginDestroy();
		return true;
	}

	/// <summary>
	/// Marks the obstacle cleared and plays its destroy animation.
	/// </summary>
	public virtual void BeginDestroy()
	{
		_state.SetDestroyed(false);
		UpdateReservedSpaceOnMap(false);
		DestroyAnimation();
	}

	public virtual void DestroyAnimation()
	{
		ShowSparkles();
		Invoke(OnDestroyAnimationEnd, DESTROY_ANIMATION_TIME);
	}

	/// <summary>
	/// Pays the reward, frees the map space and disposes the obstacle.
	/// </summary>
	protected void OnDestroyAnimationEnd()
	{
		GetResource().CollectAndAnimate(transform.position);
		FreeSpaceOnMap();
		Events.Trigger(GameEvent.Type.OBSTACLE_REMOVED, this);
		Dispose();
	}
}
