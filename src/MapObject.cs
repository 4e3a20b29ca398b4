using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An object standing on the farm map: a building, an animal, a decoration, an obstacle. It takes
/// up the map sectors under its bounds, can be dragged to another free place, unlocks at a farm
/// level, reacts to focus and saves its id, position and rotation.
/// </summary>
public abstract class MapObject : DraggableComponent, SerializableObject
{
	private static readonly System.Collections.Generic.HashSet<long> _usedIds = new System.Collections.Generic.HashSet<long>();

	private const float FOCUS_ANIMATION_SCALE = 1.1f;
	private const float FOCUS_ANIMATION_TIME = 0.15f;
	private const float SPARKLES_LIFETIME = 3f;

	private long _id;
	private bool _placedOnMap;
	private bool _disposed;
	private bool _unlocked;
	private bool _unlockNotified;
	private bool _boundsValid;
	private Vector3 _boundsOffset;
	private Vector3 _boundsSize;
	private Vector3 _hoverPosition;
	private Vector3 _targetPosition;
	private GameObject _highlight;
	private TransformInterpolator _focusAnimation;

	protected Animator _animator;
	protected MaterialModifier _materialModifier;

	/// <summary>
	/// The localized name of a map object type.
	/// </summary>
	public static string TypeToName(Type type)
	{
		return Utils.GetLocalized(type.Name);
	}

	/// <summary>
	/// The id that identifies this object in saved states.
	/// </summary>
	public long id
	{
		get { return _id; }
		set
		{
			_usedIds.Remove(_id);
			_id = value;
			_usedIds.Add(_id);
		}
	}

	/// <summary>
	/// True once the object has been placed on the map, until it is disposed.
	/// </summary>
	public bool isPlacedOnMap
	{
		get { return _placedOnMap; }
	}

	/// <summary>
	/// Where the object was last dragged to, before snapping to the map sectors.
	/// </summary>
	public Vector3 hoverPosition
	{
		get { return isDragging ? _hoverPosition : transform.position; }
	}

	#region Lifecycle

	protected override void Awake()
	{
		_id = CreateId();
		_animator = GetComponentInChildren<Animator>();
		_materialModifier = new MaterialModifier(transform);
		base.Awake();
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		if (IsUnlocked())
		{
			_unlockNotified = true;
			OnObjectUnlocked(false);
		}
		else
		{
			Events.Register(OnFarmLevel, GameEvent.Type.FARM_LEVEL);
		}
	}

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
	}

	protected override void OnResetState()
	{
		base.OnResetState();
		_unlocked = false;
		_unlockNotified = false;
		stateRead = false;
		RemoveNotification();
	}

	protected override void OnDestroy()
	{
		_usedIds.Remove(_id);
		Events.Unregister(OnFarmLevel, GameEvent.Type.FARM_LEVEL);
		base.OnDestroy();
	}

	#endregion

	/// <summary>
	/// An id that stays the same from run to run for an object of the scene: a hash of its type
	/// and its place in the hierarchy; the next free number when that is taken.
	/// </summary>
	private long CreateId()
	{
		string key = GetType().FullName;
		for (Transform t = transform; t != null; t = t.parent)
		{
			key += "/" + t.name + "#" + t.GetSiblingIndex();
		}
		long hash = unchecked((long)14695981039346656037UL);
		foreach (char c in key)
		{
			hash = unchecked((hash ^ c) * 1099511628211L);
		}
		while (_usedIds.Contains(hash))
		{
			hash++;
		}
		_usedIds.Add(hash);
		return hash;
	}

	#region Unlocking

	/// <summary>
	/// The farm level from which the object is available.
	/// </summary>
	public virtual int GetFarmMinLevel()
	{
		return 0;
	}

	/// <summary>
	/// Available when unlocked by hand or when the farm has reached the object's level.
	/// </summary>
	public virtual bool IsUnlocked()
	{
		return _unlocked || GameController.farmLevel >= GetFarmMinLevel();
	}

	/// <summary>
	/// Makes the object available whatever the farm level.
	/// </summary>
	public void Unlock()
	{
		_unlocked = true;
		NotifyIfUnlocked(isGameLoaded);
	}

	/// <summary>
	/// True for an object the player placed before it was unlocked.
	/// </summary>
	public virtual bool WasPlacedBeforeUnlock()
	{
		return _placedOnMap && !IsUnlocked();
	}

	/// <summary>
	/// Called once when the object becomes available: while loading, or during gameplay when the
	/// farm reaches its level.
	/// </summary>
	protected virtual void OnObjectUnlocked(bool duringGameplay)
	{
	}

	private void OnFarmLevel(GameEvent ev)
	{
		NotifyIfUnlocked(true);
	}

	private void NotifyIfUnlocked(bool duringGameplay)
	{
		if (!_unlockNotified && IsUnlocked())
		{
			_unlockNotified = true;
			Events.Unregister(OnFarmLevel, GameEvent.Type.FARM_LEVEL);
			OnObjectUnlocked(duringGameplay);
		}
	}

	/// <summary>
	/// A tap on a locked object: by default shows the panel telling when it unlocks.
	/// </summary>
	protected virtual void OnClickWhenLocked()
	{
		UIController.instance.ShowLockedMapObjectPanel(this);
	}

	#endregion

	#region Interaction

	/// <summary>
	/// A tap on a locked object is consumed by OnClickWhenLocked; otherwise it is left to the
	/// subclass (false).
	/// </summary>
	public override bool OnClick(PointerEventData eventData)
	{
		if (!IsUnlocked())
		{
			OnClickWhenLocked();
			return true;
		}
		return base.OnClick(eventData);
	}

	/// <summary>
	/// The object got the player's attention (tapped, placed).
	/// </summary>
	public virtual void OnFocusGained()
	{
		PlayDefaultFocusAnimation();
	}

	/// <summary>
	/// The object lost the player's attention: its highlight goes.
	/// </summary>
	public virtual void OnFocusLost()
	{
		if (_highlight != null)
		{
			ObjectPool.Dispose(_highlight, 0f);
			_highlight = null;
		}
	}

	/// <summary>
	/// Grows the object a little and lets it spring back.
	/// </summary>
	public void PlayDefaultFocusAnimation()
	{
		if (_focusAnimation != null && _focusAnimation.isTransforming)
		{
			return;
		}
		Vector3 scale = transform.localScale;
		_focusAnimation = new TransformInterpolator(transform, new DecelerateInterpolator(), FOCUS_ANIMATION_TIME);
		_focusAnimation.onTransformationEnd = () =>
		{
			_focusAnimation = new TransformInterpolator(transform, new BounceInterpolator(), FOCUS_ANIMATION_TIME * 2f);
			_focusAnimation.TransformScale(scale, 0);
		};
		_focusAnimation.TransformScale(scale * FOCUS_ANIMATION_SCALE, 0);
	}

	/// <summary>
	/// Marks the ground under the object with a highlight of the given size.
	/// </summary>
	public void ShowHighlight(Vector3 size)
	{
		ObjectPool.GetObjectAsync(Prefabs.HIGHLIGHT, o =>
		{
			if (_highlight != null)
			{
				ObjectPool.Dispose(_highlight, 0f);
			}
			_highlight = o;
			o.SetActive(true);
			o.transform.SetParent(transform, false);
			o.transform.localPosition = Vector3.zero;
			o.transform.localScale = new Vector3(size.x, 1f, size.z);
		});
	}

	/// <summary>
	/// Plays a short sparkle effect over the object.
	/// </summary>
	public void ShowSparkles()
	{
		ObjectPool.GetObjectAsync(Prefabs.SPARKLES, o =>
		{
			o.SetActive(true);
			o.transform.position = GetBounds().center;
			ObjectPool.Dispose(o, SPARKLES_LIFETIME);
		});
	}

	/// <summary>
	/// Turns the object's colliders on or off.
	/// </summary>
	public virtual void SetCollidersEnabled(bool enabled)
	{
		foreach (Collider c in GetComponentsInChildren<Collider>())
		{
			c.enabled = enabled;
		}
	}

	/// <summary>
	/// Whether the player may turn the object.
	/// </summary>
	public virtual bool CanRotate()
	{
		return true;
	}

	/// <summary>
	/// Called when the animator of a new model has been found.
	/// </summary>
	protected virtual void OnAnimatorCreated(Animator animator)
	{
	}

	/// <summary>
	/// Places the model's static shadow under the given root.
	/// </summary>
	protected void ApplyStaticShadow(Transform root)
	{
		ApplyStaticShadow(root, Prefabs.SHADOW_SQUARE_FLAT, false);
	}

	/// <summary>
	/// Places the named static shadow under the root; replace drops a shadow already there.
	/// </summary>
	protected void ApplyStaticShadow(Transform root, string shadowName, bool replace)
	{
		if (root == null)
		{
			return;
		}
		if (replace)
		{
			for (int i = root.childCount - 1; i >= 0; i--)
			{
				ObjectPool.Dispose(root.GetChild(i).gameObject, 0f);
			}
		}
		Utils.ApplyStaticShadow(root, shadowName);
	}

	#endregion

	#region Cloud messages and chests

	private CloudMessage _cloudMessage;
	private TreasureChestSpawner _chestSpawner;

	/// <summary>
	/// True once the object's state was read from a save, until the state is reset.
	/// </summary>
	protected bool stateRead;

	/// <summary>
	/// Shows a cloud above the object with the icon; tapping the cloud runs the click callback.
	/// A cloud already shown is replaced.
	/// </summary>
	protected void ShowCloudMessage(Sprite icon, Action clickCallback = null)
	{
		ObjectPool.GetObjectAsync(Prefabs.UI_CLOUD_MESSAGE, o =>
		{
			RemoveNotification();
			o.SetActive(true);
			_cloudMessage = o.GetComponent<CloudMessage>();
			_cloudMessage.Show(this, icon, clickCallback);
		}, o => !IsDisposed());
	}

	/// <summary>
	/// Shows the notification cloud: something waits for the player here; tapping it acts as a
	/// tap on the object.
	/// </summary>
	public void ShowNotification()
	{
		if (_cloudMessage == null)
		{
			ShowCloudMessage(UIController.GetSprite("Notification"), () => OnClick(null));
		}
	}

	/// <summary>
	/// Removes the cloud shown above the object.
	/// </summary>
	public void RemoveNotification()
	{
		if (_cloudMessage != null)
		{
			_cloudMessage.Dismiss();
			_cloudMessage = null;
		}
	}

	private TreasureChestSpawner chestSpawner
	{
		get
		{
			if (_chestSpawner == null)
			{
				_chestSpawner = new TreasureChestSpawner(transform);
			}
			return _chestSpawner;
		}
	}

	/// <summary>
	/// Puts a treasure chest of the type beside the object.
	/// </summary>
	public void SpawnTreasureChest(Type chestType)
	{
		chestSpawner.Spawn(chestType);
	}

	protected void WriteChestSpawnerState(ES2Writer writer)
	{
		chestSpawner.WriteState(writer);
	}

	protected void ReadChestSpawnerState(StateReader reader)
	{
		chestSpawner.ReadState(reader);
		stateRead = true;
	}

	protected void ClearChests()
	{
		chestSpawner.Clear();
	}

	#endregion

	#region Bounds and map space

	/// <summary>
	/// The transform whose renderers make up the bounds.
	/// </summary>
	protected virtual Transform GetBoundsRoot()
	{
		return transform;
	}

	/// <summary>
	/// The world bounds of the object's renderers (a sector-sized box when it has none). The
	/// size is measured once per model and then follows the object as it moves.
	/// </summary>
	public virtual Bounds GetBounds()
	{
		if (!_boundsValid)
		{
			Renderer[] renderers = GetBoundsRoot().GetComponentsInChildren<Renderer>();
			Bounds bounds = new Bounds(transform.position, Vector3.one * Map.SECTOR_SIZE);
			if (renderers.Length > 0)
			{
				bounds = renderers[0].bounds;
				for (int i = 1; i < renderers.Length; i++)
				{
					bounds.Encapsulate(renderers[i].bounds);
				}
			}
			_boundsOffset = bounds.center - transform.position;
			_boundsSize = bounds.size;
			_boundsValid = true;
		}
		return new Bounds(transform.position + _boundsOffset, _boundsSize);
	}

	/// <summary>
	/// Forgets the measured bounds, after the model changed.
	/// </summary>
	public void InvalidateBounds()
	{
		_boundsValid = false;
	}

	/// <summary>
	/// Reserves the map sectors under the object; with overwrite it takes them from any other
	/// object, else only from those OverwriteSectors allows.
	/// </summary>
	public virtual void UpdateReservedSpaceOnMap(bool overwrite = false)
	{
		GameController.map.MarkSectorsTaken(GetBounds(), this, other => overwrite || OverwriteSectors(other));
	}

	/// <summary>
	/// Whether reserving space takes a sector already held by the other object.
	/// </summary>
	protected virtual bool OverwriteSectors(UnityEngine.Object other)
	{
		return false;
	}

	/// <summary>
	/// Frees the map sectors this object holds.
	/// </summary>
	protected virtual void FreeSpaceOnMap()
	{
		GameController.map.MarkSectorsFree(GetBounds(), this);
		UpdateNavigationGraph(GetBounds());
	}

	/// <summary>
	/// Tells the map that walking over the given area may have changed.
	/// </summary>
	protected void UpdateNavigationGraph(Bounds bounds)
	{
		GameController.map.UpdateNavigationGraph(bounds);
	}

	/// <summary>
	/// Called before the object takes its place on the map: it joins the map and reserves its space.
	/// </summary>
	public virtual void OnBeforeMapPlace()
	{
		_placedOnMap = true;
		_disposed = false;
		if (transform.parent == null && GameController.map != null)
		{
			transform.SetParent(GameController.map.transform, true);
		}
		UpdateReservedSpaceOnMap();
	}

	#endregion

	#region Dragging

	/// <summary>
	/// Map objects stay where they are unless their kind lets the player move them.
	/// </summary>
	public override bool IsMovable()
	{
		return false;
	}

	protected override void OnDragStarted()
	{
		base.OnDragStarted();
		GameController.map.MarkSectorsFree(GetBounds(), this);
	}

	protected override void OnDrag(Vector3 newPosition)
	{
		base.OnDrag(newPosition);
		_hoverPosition = newPosition;
		Vector3 target = GetNewPosition(newPosition);
		if (target != _targetPosition)
		{
			_targetPosition = target;
			Bounds bounds = GetBounds();
			bounds.center += target - transform.position;
			OnTargetPositionChanged(target, GameController.map.IsFree(bounds, this));
		}
	}

	/// <summary>
	/// Called while dragging when the place the object would land on changes, with whether it may
	/// be dropped there.
	/// </summary>
	protected virtual void OnTargetPositionChanged(Vector3 position, bool canDrop)
	{
	}

	/// <summary>
	/// Snaps the dragged object to the sector grid.
	/// </summary>
	protected override Vector3 GetNewPosition(Vector3 hoverPosition)
	{
		Vector3 position = base.GetNewPosition(hoverPosition);
		position.x = Mathf.Round(position.x / Map.SECTOR_SIZE) * Map.SECTOR_SIZE;
		position.z = Mathf.Round(position.z / Map.SECTOR_SIZE) * Map.SECTOR_SIZE;
		return position;
	}

	/// <summary>
	/// The object may be dropped where it may take its place and, when it is a new object from the
	/// shop, when the player can pay for it.
	/// </summary>
	protected override bool CanDrop()
	{
		DropResult result = GetDropResult();
		// The release decides a purchase; the check after a refused drop (back at the start) does not.
		if (isForSale && _purchaseResult == null)
		{
			_purchaseResult = result;
		}
		return base.CanDrop() && result == DropResult.DROPPED;
	}

	private DropResult GetDropResult()
	{
		if (!CanTakePlace())
		{
			return DropResult.CANT_DROP;
		}
		if (isForSale && !_purchasePrice.CanSpend())
		{
			return _purchasePrice.type == typeof(Gems) ? DropResult.NO_GEMS : DropResult.NO_COINS;
		}
		return DropResult.DROPPED;
	}

	/// <summary>
	/// Whether the object may stand where it hovers: the sectors under it are free.
	/// </summary>
	protected virtual bool CanTakePlace()
	{
		return GameController.map.IsFree(GetBounds(), this);
	}

	protected override void OnDragEnd(bool dropped)
	{
		base.OnDragEnd(dropped);
		if (isForSale)
		{
			EndPurchase();
			return;
		}
		UpdateReservedSpaceOnMap();
		if (dropped)
		{
			OnDropSuccessful();
		}
		else
		{
			OnDropFailed(DropResult.CANT_DROP);
		}
		UpdateNavigationGraph(GetBounds());
	}

	/// <summary>
	/// The object was dropped on its new place.
	/// </summary>
	protected virtual void OnDropSuccessful()
	{
		OnFocusGained();
	}

	/// <summary>
	/// The drop was refused; the object went back to where the drag began. Too few coins or gems
	/// offer the currency shop.
	/// </summary>
	protected virtual void OnDropFailed(DropResult result)
	{
		if (result == DropResult.NO_COINS)
		{
			UIController.instance.ShowCurrencyShopPanel(Currency.Coins);
		}
		else if (result == DropResult.NO_GEMS)
		{
			UIController.instance.ShowCurrencyShopPanel(Currency.Gems);
		}
	}

	#endregion

	#region Buying

	private ProductCount _purchasePrice;
	private DropResult? _purchaseResult;
	private Action<MapObject> _onBought;

	/// <summary>
	/// True for a new object from the shop while it follows the pointer, before it is bought.
	/// </summary>
	public bool isForSale
	{
		get { return _purchasePrice != null; }
	}

	/// <summary>
	/// Makes this new object from the shop follow the pointer. Dropped where it may take its place
	/// and paid for, it is bought: the price is charged, it takes its place on the map (OnBought)
	/// and onBought is called. Any other drop charges nothing and removes it again.
	/// </summary>
	public void StartPurchase(ProductCount price, int pointerId, Action<MapObject> onBought)
	{
		_purchasePrice = price;
		_purchaseResult = null;
		_onBought = onBought;
		StartDrag(pointerId);
		if (!isDragging)
		{
			_purchasePrice = null;
			Dispose();
		}
	}

	private void EndPurchase()
	{
		ProductCount price = _purchasePrice;
		DropResult result = _purchaseResult ?? DropResult.CANT_DROP;
		_purchasePrice = null;
		if (result == DropResult.DROPPED && price.Spend())
		{
			OnBought();
			OnDropSuccessful();
			UpdateNavigationGraph(GetBounds());
			if (_onBought != null)
			{
				_onBought(this);
			}
		}
		else
		{
			OnDropFailed(result);
			Dispose();
		}
		_onBought = null;
	}

	/// <summary>
	/// The object was bought where it was dropped: it takes its place on the map.
	/// </summary>
	protected virtual void OnBought()
	{
		OnBeforeMapPlace();
	}

	#endregion

	#region Disposal

	/// <summary>
	/// Whether the object may be removed from the farm.
	/// </summary>
	public virtual bool IsDisposable()
	{
		return true;
	}

	public bool IsDisposed()
	{
		return _disposed;
	}

	/// <summary>
	/// Removes the object from the map and gives it back to the pool.
	/// </summary>
	public virtual void Dispose()
	{
		if (_placedOnMap)
		{
			FreeSpaceOnMap();
		}
		OnFocusLost();
		_placedOnMap = false;
		_disposed = true;
		ObjectPool.Dispose(gameObject, 0f);
	}

	#endregion

	#region SerializableObject

	/// <summary>
	/// Writes position and rotation; the id is written by the object's save record.
	/// </summary>
	public virtual void WriteState(ES2Writer writer)
	{
		writer.Write(transform.position);
		writer.Write(transform.rotation);
		writer.Write(_unlocked);
	}

	public virtual void ReadState(StateReader reader)
	{
		transform.position = reader.Read<Vector3>();
		transform.rotation = reader.Read<Quaternion>();
		_unlocked = reader.Read<bool>();
		_boundsValid = false;
		stateRead = true;
	}

	#endregion
}
