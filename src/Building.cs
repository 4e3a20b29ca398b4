/*
 * Base class for placeable map buildings. It tracks a level and a construction state, swaps the
 * visible model through the object pool, and works with a sibling BuildingConstructionController
 * that times the build. A successful drop of a RAW building calls StartConstruction, which sets
 * BUILDING and hands off to the controller. When the controller finishes, it calls
 * OnConstructionFinished, which either shows a gift box (opening it through OnGiftBoxOpen makes
 * the building usable) or makes the building usable at once. Upgrades raise the level and load the
 * matching level model. Saves hold the level, the state and then the controller's data, and are
 * read back in that same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Building : MapObject
{
	/// <summary>
	/// WriteState stores this state as its integer value and ReadState casts it back, so the
	/// numeric values must stay stable.
	/// </summary>
	protected enum State
	{
		RAW = 0, // construction still not started
		BUILDING = 1,
		USABLE = 2
	}

	/// <summary>
	/// Invoked from OnNewModelApplied after each level model swap, including the replacement done
	/// by CheckForPreloadedModel.
	/// </summary>
	public Action onUpgradeCompleted;
	/// <summary>
	/// Awake starts _currentLevel from this value and OnResetState returns it here.
	/// </summary>
	[SerializeField] private int _initialLevel = 1;
	private int _currentLevel;
	protected GameObject _model;
	protected BuildingConstructionController _constructionController;
	protected State _state = State.RAW;

	/// <summary>
	/// AddGiftboxIfNeeded fills this asynchronously, so it can still be null right after that call;
	/// code that needs it checks for null or waits.
	/// </summary>
	[HideInInspector] public BuildingGiftBox _buildingGiftBox;

	protected BonusesManager _bonusesManager = new BonusesManager();

	public abstract Type GetPanelType();

	/// <summary>
	/// Buildings join this collection in OnBeforeMapPlace and leave it in Dispose.
	/// </summary>
	public static ICollection<Building> all { get { return GameController.buildings; } }

	/// <summary>
	/// Looks up the key "Building.&lt;TypeName&gt;" and falls back to the bare type name when the
	/// language lacks it; e.g. a type Mill yields the text under "Building.Mill", or else "Mill".
	/// </summary>
	public new static string TypeToName(Type type)
	{
		string locKey = string.Format("Building.{0}", type.Name);
		if (LanguageManager.Instance.HasKey(locKey))
		{
			return LanguageManager.Instance.GetTextValue(locKey);
		}
		return type.Name;
	}

	public override bool interactable
	{
		get { return base.interactable; }
		set
		{
			// Keeps the attached gift box's interactable flag equal to the building's.
			base.interactable = value;
			if (_buildingGiftBox != null)
			{
				_buildingGiftBox.interactable = value;
			}
		}
	}

	public virtual void OnUpgrade()
	{
	}

	public virtual List<BuildingCollectible> GetCollectibleCards()
	{
		return null;
	}

	protected virtual bool ShouldAddBuildingGiftBox()
	{
		return true;
	}

	protected virtual void OnRepairStarted()
	{
	}

	protected virtual void OnRepairFinished()
	{
	}

	/// <summary>
	/// Set when the building starts on the map during game init; such a building is not disposable
	/// and never counts as placed before unlock.
	/// </summary>
	public bool isInitial { get; set; }

	// steps left: 1 (model)
	protected override int GetInitStepsCount()
	{
		return 1;
	}

	protected override void Awake()
	{
		// StartConstruction, OnClick, WriteState, ReadState and OnResetState use this reference
		// without a null check.
		_constructionController = GetComponent<BuildingConstructionController>();
		_currentLevel = _initialLevel;
		base.Awake();
	}

	protected virtual void OnEnable()
	{
		Events.Register(RefreshNotification,
			GameEvent.Type.COLLECTIBLE_ITEM_UNLOCKED,
			GameEvent.Type.BUILDING_LEVEL_UP);
	}

	protected virtual void OnDisable()
	{
		Events.Unregister(RefreshNotification,
			GameEvent.Type.COLLECTIBLE_ITEM_UNLOCKED,
			GameEvent.Type.BUILDING_LEVEL_UP);
	}

	protected override IEnumerator Initialize()
	{
		// The preloaded model is adopted or replaced before the base init steps run.
		yield return CheckForPreloadedModel();
		yield return base.Initialize();
	}

	protected override void InitRemoteProperties()
	{
		base.InitRemoteProperties();
		// Read with the other remote properties from this type's LEVEL_BONUS parameter.
		_levelBonus = GetParameter<int>(GetType(), Params.LEVEL_BONUS);
	}

	protected override void OnGameInitialized()
	{
		// Buildings present at game init count as already built: usable, registered in the
		// building list and marked initial.
		_state = State.USABLE;
		OnBuildingReadyToUse();
		OnBeforeMapPlace();
		isInitial = true;
	}

	/// <summary>
	/// A building of a mode's scene joins the state load, not the game init: it starts on the map
	/// as the game scene's buildings do, unless the state placed it (a pooled copy stays in its pool).
	/// </summary>
	protected override void OnStateLoaded()
	{
		base.OnStateLoaded();
		if (!isPlacedOnMap && !IsDisposed() && gameObject.activeInHierarchy)
		{
			OnGameInitialized();
		}
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		// Runs after the game loads so card visibility matches the loaded unlock state.
		FixMissingCards();
	}

	private void FixMissingCards()
	{
		List<BuildingCollectible> cards = GetCollectibleCards();
		if (cards != null)
		{
			Storage storage = Storage.collectibles;

			// card for built building is unknown -> add it to storage as known
			BuildingCollectible card = cards[0];
			if (IsUnlocked() && !card.IsRevealed())
			{
				storage.AddProduct(card.GetType());
			}

			// cards of upgrades shouldn't be visible before building upgrade
			for (int i = 1; i < cards.Count; i++)
			{
				storage.AddProduct(cards[i].GetType(), 0);
			}
		}
	}

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
		RefreshNotification();
	}

	/// <summary>
	/// Runs on any collectible unlock or level-up and changes the notification only when the
	/// current player is the local one; it is shown exactly when IsReadyForUpgrade holds for the
	/// next level.
	/// </summary>
	protected virtual void RefreshNotification(GameEvent e = null)
	{
		if (GameController.playerManager.IsCurrentPlayerMe())
		{
			if (IsReadyForUpgrade())
			{
				ShowNotification();
			}
			else
			{
				RemoveNotification();
			}
		}
	}

	// dragging final stage
	public virtual void OnConstructionFinished()
	{
		// A timed build in BUILDING state ends with a gift box that the player must open, after
		// which OnGiftBoxOpen makes the building usable; otherwise the building becomes usable at
		// once.
		if (GetConstructionTime() > 0)
		{
			if (ShouldAddBuildingGiftBox() && _state == State.BUILDING)
			{
				AddGiftboxIfNeeded();
				// The gift box arrives asynchronously, so Show waits until the reference is set.
				RunWhen(() => _buildingGiftBox.Show(), () => _buildingGiftBox != null);
				_currentLevel = 1;
			}
			else
			{
				_state = State.USABLE;
				OnBuildingReadyToUse();
			}
		}
		else
		{
			_state = State.USABLE;
			OnBuildingReadyToUse();
			// fields don't respond to OnFocusGained method, gained means presence on scene, so sparkles should be shown manually in that case
			if (!(this is Field))
			{
				ShowSparkles();
			}
		}
	}

	public override bool WasPlacedBeforeUnlock()
	{
		// True only for a building the player placed, not one present at init, that is not yet
		// unlocked.
		return !isInitial && isPlacedOnMap && !IsUnlocked();
	}

	/// <summary>
	/// IsRepaired needs a level above 0 and USABLE state, so callers set _state before calling
	/// this; before the game is loaded the refresh is left to OnGamePostLoad.
	/// </summary>
	protected virtual void OnBuildingReadyToUse()
	{
		if (IsRepaired())
		{
			OnRepairFinished();
		}
		if (isGameLoaded)
		{
			RefreshNotification();
		}
	}

	/// <summary>
	/// Acts on the first child tagged "Building" and marks the building usable. Returns the model
	/// load's coroutine when it replaces that child, and null when it adopts the child, finds no
	/// such child, or a model is already set.
	/// </summary>
	private Coroutine CheckForPreloadedModel()
	{
		// check if Building is already constructed and ready to use
		if (_model == null)
		{
			foreach (Transform child in transform)
			{
				if (child.CompareTag("Building"))
				{
					_state = State.USABLE;
					OnBuildingReadyToUse();
					string prefabName = Prefabs.GetBuildingLevel(this, _currentLevel);
					// A child whose name ends with the current level is adopted and registered
					// under the level prefab name; e.g. at level 2 "Mill_2" is kept, while
					// "Mill_1" is destroyed and the level 2 model is loaded.
					if (child.gameObject.name.EndsWith(_currentLevel.ToString()))
					{
						// when loading game
						_model = child.gameObject;
						_model.name = prefabName;
						ObjectPool.Register(prefabName, _model);
						OnModelChanged(_model);
						break;
					}
					else
					{
						// when building placed in editor and no objectpool is used
						Destroy(child.gameObject);
						return ApplyModel(prefabName, OnNewModelApplied);
					}
				}
			}
		}
		return null;
	}

	protected override Transform GetBoundsRoot()
	{
		return _model == null ? base.GetBoundsRoot() : _model.transform;
	}

	public virtual Vector3 GetWorldPosition()
	{
		return transform.position;
	}

	public int GetMaxRushPrice()
	{
		return 5;
	}

	/// <summary>
	/// A null name pools the current model without running the callback. A new name loads the
	/// model, synchronously while state is loading (returning null) and otherwise asynchronously
	/// (returning the loader coroutine). When the name matches the current model, only the callback
	/// runs.
	/// </summary>
	public Coroutine ApplyModel(String modelName, Action callback = null)
	{
		if (modelName == null)
		{
			ObjectPool.Dispose(_model, 0f);
			_model = null;
			OnModelRemoved();
		}
		else if (_model == null || !_model.name.Equals(modelName))
		{
			if (isLoadingState)
			{
				// While state loads, the model is fetched synchronously so it is in place when
				// this call returns.
				ApplyModel(modelName, ObjectPool.GetObject<GameObject>(modelName), callback);
				return null;
			}
			return ObjectPool.GetObjectAsync<GameObject>(modelName, (m) => ApplyModel(modelName, m, callback));
		}
		else if (callback != null && _model != null && _model.name.Equals(modelName))
		{
			callback();
		}
		return null;
	}

	/// <summary>
	/// Pools the old model, parents the new one in local space, and renames it so the public
	/// ApplyModel's name comparison sees it as already applied.
	/// </summary>
	private void ApplyModel(String modelName, GameObject model, Action callback = null)
	{
		if (_model != null)
		{
			ObjectPool.Dispose(_model, 0f);
		}
		_model = model;
		_model.name = modelName;
		_model.transform.SetParent(transform, false);
		OnModelChanged(_model);
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Refreshes everything derived from the model: the animator, the shadow, the bounds and the
	/// material meshes.
	/// </summary>
	protected virtual void OnModelChanged(GameObject model)
	{
		_animator = model.GetComponentInChildren<Animator>();
		if (_animator != null)
		{
			OnAnimatorCreated(_animator);
		}
		OnCreateShadow();
		InvalidateBounds();
		_materialModifier.RefreshMeshes();
	}

	protected virtual void OnModelRemoved()
	{
	}

	protected virtual void OnCreateShadow()
	{
		// Looks for a direct child of the model named "Shadow".
		ApplyStaticShadow(_model.transform.Find("Shadow"));
	}

	/// <summary>
	/// Always reports the click as handled. Below farm level 1 the click goes only to an
	/// abandoned-building child. Otherwise, unless the base handles it, a usable building opens the
	/// info or repair panel, an unfinished build opens the construction panel, and a pending gift
	/// box receives the click.
	/// </summary>
	public override bool OnClick(PointerEventData eventData)
	{
		if (GameController.farmLevel < 1)
		{
			AbandonedBuilding abandonedBuilding = GetComponentInChildren<AbandonedBuilding>();
			if (abandonedBuilding != null)
			{
				abandonedBuilding.OnClick(eventData);
			}
			return true;
		}
		if (base.OnClick(eventData))
		{
			return true;
		}
		if (_state == State.USABLE)
		{
			if (IsRepaired())
			{
				UIController.instance.ShowBuildingInfoPanel(this, OnPanelShown);
				OnFocusGained();
			}
			else
			{
				UIController.instance.ShowRepairBuildingPanel(this);
			}
		}
		else if (_state == State.BUILDING && _constructionController.GetProgress() < 1.0f)
		{
			if (!_constructionController.stagedConstruction)
			{
				SoundManager.instance.Play("constructionStarted", gameObject);
			}
			UIController.instance.ShowPanel<BuildingConstructionPanel>(Prefabs.UI_BUILDING_CONSTRUCTION_PANEL, this);
			OnFocusGained();
		}
		else if (!constructionReady && _buildingGiftBox != null)
		{
			_buildingGiftBox.OnClick(eventData);
		}
		return true;
	}

	protected virtual void ShowDefaultUnlockMessage()
	{
		UIController.ShowToastMessage(Utils.GetLocalized("UI.BuildingUnlocksAtLevel", buildingName, GetFarmMinLevel()));
	}

	protected virtual void OnPanelShown(Panel p)
	{
	}

	public bool IsRepaired()
	{
		// Level 0 marks a building that still needs repair; Repair sets the level to 1.
		return _currentLevel > 0 && constructionReady;
	}

	/// <summary>
	/// Repair is a construction starting from level 1; instant repair still goes through
	/// StartConstruction so the controller and its events run.
	/// </summary>
	public void Repair(bool instantly = false)
	{
		_currentLevel = 1;
		OnRepairStarted();
		StartConstruction(instantly);
		if (instantly)
		{
			// Overrides the BUILDING state that StartConstruction just set.
			_state = State.USABLE;
		}
	}

	/// <summary>
	/// Instant construction skips the gift box request; the controller then either times the build
	/// or completes it at once.
	/// </summary>
	public void StartConstruction(bool constructInstantly)
	{
		_state = State.BUILDING;
		if (!constructInstantly)
		{
			AddGiftboxIfNeeded();
		}
		_constructionController.Construct(constructInstantly);
		Events.Trigger(GameEvent.Type.BUILDING_CONSTRUCTION_STARTED, this);
	}

	protected void AddGiftboxIfNeeded()
	{
		// Requests a box only while none is set; the box is attached to this building when the
		// pool delivers it.
		if (ShouldAddBuildingGiftBox() && _buildingGiftBox == null)
		{
			ObjectPool.GetObjectAsync<GameObject>(Prefabs.BUILDING_GIFT_BOX, obj =>
			{
				_buildingGiftBox = obj.GetComponent<BuildingGiftBox>();
				_buildingGiftBox.Attach(this);
			}, obj => _buildingGiftBox == null && !IsDisposed());
		}
	}

	/// <summary>
	/// Completes a timed build: the building becomes usable, construction experience is granted,
	/// and both finish events fire.
	/// </summary>
	public virtual void OnGiftBoxOpen()
	{
		_state = State.USABLE;
		OnBuildingReadyToUse();
		ClaimExpForConstruction();
		Events.Trigger(GameEvent.Type.BUILDING_GIFTBOX_OPEN, this);
		Events.Trigger(GameEvent.Type.BUILDING_FINISHED, this);
		ShowSparkles();
	}

	public virtual void ClaimExpForConstruction()
	{
		// Experience is this type's EXPERIENCE parameter, multiplied by the level when it is above
		// 1; e.g. 20 at level 3 gives 60, while level 1 keeps 20. Zero or below grants nothing.
		int exp = GetParameter<int>(GetType(), Params.EXPERIENCE);
		if (exp > 0)
		{
			if (_currentLevel > 1)
			{
				exp *= currentLevel;
			}
			ProductCount newExp = ProductCount.Exp(exp);
			MyGameAnalytics.LogResourceGet(newExp, MyGameAnalytics.RESOURCE_FLOW_WAY.ProductionOrConstruction, GetType().ToString());
			newExp.CollectAndAnimate(transform.position, true);
		}
	}

	protected void ShowFireworks()
	{
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.FIREWORKS, f =>
		{
			// Placed above the building at the height of its bounds and returned to the pool after
			// 4 seconds.
			f.transform.position = transform.position + Vector3.up * GetBounds().size.y;
			SoundManager.instance.Play("fireworks");
			ObjectPool.Dispose(f, 4f);
		});
	}

	protected void Bounce()
	{
		PlayDefaultFocusAnimation();
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.DROP_DUST, o =>
		{
			ParticleSystem dust = o.GetComponent<ParticleSystem>();
			dust.transform.position = transform.position;
			dust.Play();
			ObjectPool.Dispose(o, 3f);
		});
	}

	public virtual Coroutine Upgrade()
	{
		return UpgradeTo(_currentLevel + 1);
	}

	/// <summary>
	/// Levels outside 0 to max are ignored, and then null is returned. Effects run only when no
	/// init phase is active and the level is above 0. Levels above 1 add fireworks, experience and
	/// a level-up event (except for Home); every such change shows sparkles and calls OnUpgrade.
	/// </summary>
	public virtual Coroutine UpgradeTo(int level)
	{
		Coroutine coroutine = null;
		if (level >= 0 && level <= GetMaxLevel())
		{
			_currentLevel = level;
			coroutine = ApplyModel(Prefabs.GetBuildingLevel(this, _currentLevel), OnNewModelApplied);
			if (_currentLevel > 0 && initPhase == InitPhase.NONE)
			{
				if (_currentLevel > 1)
				{
					ShowFireworks();
					ClaimExpForConstruction();
					if (!(this is Home))
					{
						Events.Trigger(GameEvent.Type.BUILDING_LEVEL_UP, this);
					}
				}
				ShowSparkles();
				OnUpgrade();
			}
		}
		return coroutine;
	}

	/// <summary>
	/// Runs after a level model swap: a bounce (skipped in intro mode), a navigation update for the
	/// new bounds, then the upgrade listener.
	/// </summary>
	protected void OnNewModelApplied()
	{
		if (!GameController.introMode)
		{
			Bounce();
		}
		UpdateNavigationGraph(GetBounds());
		if (onUpgradeCompleted != null)
		{
			onUpgradeCompleted();
		}
	}
	
	public virtual List<Ingredient> GetUpgradeIngredients()
	{
		List<Ingredient> resources = new List<Ingredient>();
		resources.Add(new Ingredient(GetUpgradePrice()));
		return resources;
	}
		
    /// <summary>
    /// Replaces rather than adds: earlier bonuses are removed before the given level's bonuses are
    /// registered under this type.
    /// </summary>
    protected virtual void AddLevelBonuses(int level)
	{
        _bonusesManager.RemoveAll();
        foreach (Bonus b in GetBonusesOnLevel(level))
        {
            _bonusesManager.Add(GetType(), b);
        }
    }
	
	public virtual List<Bonus> GetBonusesOnLevel(int level)
	{
		return new List<Bonus>();
    }

	public virtual string GetPanelPrefab()
	{
		return Prefabs.UI_BUILDING_INFO_PANEL;
	}

	public virtual int GetConstructionTime()
	{
		return GetParameter<int>(GetType(), Params.CONSTRUCTION_TIME);
	}

	public virtual int GetMaxLevel()
	{
		return GetParameter<int>(GetType(), Params.MAX_LEVEL);
	}
    
	public virtual int GetMaxModelLevel()
	{
		return GetMaxLevel();
	}

	/// <summary>
	/// Parameters are looked up in the "Buildings" section by the short type name.
	/// </summary>
	public static T GetParameter<T>(Type type, String param)
	{
		return GameController.parameters.GetParam<T>("Buildings", type.Name, param);
	}

	public override int GetFarmMinLevel()
	{
		return GetParameter<int>(GetType(), Params.MIN_FARM_LEVEL);
	}

	public virtual bool IsFurtherUpgradePossible()
	{
		return GetMaxLevel() > currentLevel;
	}

	public bool IsReadyForUpgrade()
	{
		return IsReadyForUpgrade(_currentLevel + 1);
	}

	// checks only that all collectibles for next level are unlocked
	public virtual bool IsReadyForUpgrade(int toLevel)
	{
		// The card for level n sits at index n - 1; e.g. from level 1, toLevel 2 reads cards[1].
		// With no card list the building is never ready.
		return toLevel > _currentLevel &&
			   IsFurtherUpgradePossible() &&
		       (GetCollectibleCards() != null && GetCollectibleCards()[toLevel - 1].IsUnlocked());
	}

	public ProductCount GetUpgradePrice()
	{
		return GetUpgradePrice(_currentLevel + 1);
	}

	public ProductCount GetUpgradePrice(int forLevel)
	{
		// The coin price comes from the general parameter named by the target level; e.g. level 3
		// reads BUILDING_UPGRADE_PRICE_LEVEL_3.
		return new ProductCount(typeof(Coins), Params.GetGeneralGameParam<int>("BUILDING_UPGRADE_PRICE_LEVEL_" + forLevel));
	}

	public ProductCount GetRepairPrice()
	{
		int price = GameController.parameters.GetParam<int>("Buildings", GetType().ToString(), Params.PRICE);
		return new ProductCount(new Coins(), price);
	}

	public override bool IsMovable()
	{
		// A building can't be moved while it is under construction.
		return _state == State.RAW || _state == State.USABLE;
	}

	public virtual bool HasMultipleModels()
	{
		return true;
	}

	protected override void OnDropSuccessful()
	{
		base.OnDropSuccessful();
		// The first successful drop of an unbuilt building starts a timed construction.
		if (_state == State.RAW)
		{
			StartConstruction(false);
		}
		SoundManager.instance.Play("dragEnd");
	}

	public override void OnBeforeMapPlace()
	{
		base.OnBeforeMapPlace();
		GameController.buildings.Add(this);
	}

	public override void Dispose()
	{
		// Removes the building from the building list and resets level, state, gift box and model
		// before the base dispose.
		GameController.buildings.Remove(this);
		OnResetState();
		base.Dispose();
	}

	public override bool IsDisposable()
	{
		// Buildings from game init are never disposable.
		return !isInitial;
	}

	private void RemoveGiftbox()
	{
		if (_buildingGiftBox != null)
		{
			_buildingGiftBox.Dispose();
		}
		_buildingGiftBox = null;
	}

	public override void OnFocusGained()
	{
		base.OnFocusGained();
		PlayFocusSound();
	}

	protected virtual void PlayFocusSound()
	{
		PlaySound("Focus");
	}

	/// <summary>
	/// Tries "&lt;lowercased type name&gt;&lt;suffix&gt;", then "building&lt;suffix&gt;"; e.g. a
	/// Mill's focus sound is "millFocus", else "buildingFocus". Nothing plays in intro mode or when
	/// neither key exists.
	/// </summary>
	protected void PlaySound(String suffix)
	{
		if (GameController.introMode)
		{
			return;
		}
		string sound = GetType().Name.ToLower() + suffix;
		SoundManager instance = SoundManager.instance;
		if (!instance.ContainsKey(sound))
		{
			sound = "building" + suffix;
		}
		if (instance.ContainsKey(sound))
		{
			GameObject audioSource = GetAudioSource();
			if (audioSource == null)
			{
				instance.Play(sound);
			}
			else
			{
				instance.Play(sound, audioSource);
			}
		}
	}

	protected virtual GameObject GetAudioSource()
	{
		return null;
	}

	public virtual int GetConstructionStagesCount()
	{
		return 0;
	}

	public virtual String GetFamily()
	{
		return GetType().Name;
	}

	/// <summary>
	/// Returns default, which is null for reference types, when no model is loaded.
	/// </summary>
	public T GetBuildingComponent<T>()
	{
		if (_model != null)
		{
			return _model.GetComponentInChildren<T>();
		}
		return default(T);
	}

	public override void WriteState(ES2Writer writer)
	{
		// The order must match ReadState: base data, level, state as an int, then the controller's
		// data.
		base.WriteState(writer);
		writer.Write(_currentLevel);
		writer.Write((int)_state);
		_constructionController.WriteState(writer);
	}

	/// <summary>
	/// Returns the building to a fresh RAW state at its initial level, with no model, gift box or
	/// bonuses.
	/// </summary>
	protected override void OnResetState()
	{
		base.OnResetState();
		RemoveGiftbox();
		_constructionController.OnReset();
		ApplyModel(null, null);
		_currentLevel = _initialLevel;
		_state = State.RAW;
		_bonusesManager = new BonusesManager();
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_currentLevel = reader.Read<int>();
		_state = (State)reader.Read<int>();
		// The state is read before this call, so the controller's check of constructionReady sees
		// the saved state.
		_constructionController.ReadState(reader);
		OnBeforeMapPlace();
		// After the building is registered on the map, OnUpgrade reapplies effects for levels
		// above 1.
		if (_currentLevel > 1)
		{
			OnUpgrade();
		}
	}

	public BonusesManager bonuses
	{
        get { return _bonusesManager; }
    }

	public int currentLevel
	{
		get { return _currentLevel; }
		set { _currentLevel = value; }
	}

	public string buildingName
	{
		get { return TypeToName(GetType()); }
	}

	public bool constructionReady
	{
		get { return _state == State.USABLE; }
	}

	public Animator animator
	{
		get { return _animator; }
	}

	private int _levelBonus;
	public int levelBonus
	{
		get { return _levelBonus; }
	}

	public BuildingConstructionController constructionController
	{
		get { return _constructionController; }
	}

	public GameObject model
	{
		get { return _model; }
	}
}
