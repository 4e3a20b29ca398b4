/*
 * Represents a purchasable patch of land as an obstacle that, once the game has loaded, rings its
 * rectangle of map sectors with shared fence objects and hides overlapping obstacles from
 * raycasts. The saved configuration is the area bounds plus the scale. Restoring it resyncs
 * physics, captures the collider bounds for click highlighting, adds the sale sign and computes
 * the land-deed price from the sector span. Fences are reference counted: loading increments the
 * counter of each fence in the one-sector ring around the area, creating any that are missing.
 * Dispose decrements those counters and restores the obstacles' layer.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AreaForSale : Obstacle {

	[SerializeField]
	private Bounds _areaBounds;
	private Bounds _clickableBounds;
	private ProductCount _price;

	private Transform _fencesContainer;
	private GameObject _sign;
	private List<Obstacle> _overlappingObstacles = new List<Obstacle>();

	protected override void Awake() {
		// Because the class runs in edit mode, Awake returns here in the editor outside play mode,
		// before the fences lookup and before base Awake.
		if (Application.isEditor && !Application.isPlaying) {
			return;
		}
		// Fences created in IterateNodes are parented to this sibling named "Fences".
		_fencesContainer = transform.parent.Find("Fences");
		base.Awake();
	}

	protected override void OnInstanceCreated() {
		base.OnInstanceCreated();
		AddSaleSign();
	}

	public override object GetConfiguration() {
		return new Config {
			areaBounds = _areaBounds,
			size = transform.localScale
		};
	}

	public override void OnRestoreConfiguration(object configuration) {
		base.OnRestoreConfiguration(configuration);
		Config config = (Config)configuration;
		_areaBounds = config.areaBounds;
		transform.localScale = config.size;
		// Physics is synced after the scale change so the collider bounds read on the next line
		// reflect the restored size.
		Utils.PhysicsSyncTransforms();
		_clickableBounds = GetComponent<Collider>().bounds;
		AddSaleSign();
		CalculatePrice();
	}

	private void AddSaleSign() {
		// The guard keeps a single sign, since both OnInstanceCreated and OnRestoreConfiguration
		// call this; Dispose nulls the field so a pooled instance gets a new sign.
		if (_sign != null) {
			return;
		}
		_sign = ObjectPool.GetObject<GameObject>("Prefabs/AreaForSaleSign");
		_sign.transform.position = transform.position;
		_sign.transform.SetParent(transform);
	}

	protected override void OnGameLoaded() {
		base.OnGameLoaded();
		if (gameObject.activeSelf) {
			// Deferred by one frame: every sector in the ring around the area has its fence
			// counter incremented, or gets a new fence.
			RunNextFrame(() => IterateNodes(IncrementNode));
		}
	}

	protected override void OnGamePostLoad() {
		base.OnGamePostLoad();
		if (gameObject.activeSelf) {
			FindOverlappingObstacles();
			// Obstacles under the area go to "Ignore Raycast"; Dispose moves them to the
			// "Obstacles" layer.
			ChangeOverlappingObstaclesLayer(LayerMask.NameToLayer("Ignore Raycast"));
		}
	}

	public override void UpdateReservedSpaceOnMap(bool overwrite = false) {
		if (initPhase != GameEvent.Type.GAME_INIT) { // Skip this step during restoring state from save file
			base.UpdateReservedSpaceOnMap(overwrite);
		}
	}

	/**
	 * Excludes overwriting this object on the map by fences, so they don't become "holes"
	 */
	protected override bool OverwriteSectors(Object obj) {
		return !(obj is Obstacle);
	}

	public override void BeginDestroy() {
		base.BeginDestroy();
		Events.Trigger(GameEvent.Type.LAND_EXPANDED, this);
	}

	public override bool IsUnlocked() {
		return GameController.bridge.IsRepaired();
	}

	protected override void OnClickWhenLocked() {
		UIController.ShowToastMessage(Utils.GetLocalized("UI.RepairBridgeFirst"));
	}

	private void ChangeOverlappingObstaclesLayer(int layer) {
		_overlappingObstacles.ForEach(o => o.gameObject.layer = layer);
	}

	private void CalculatePrice() {
		Map map = GameController.map;
		Bounds bounds = GetBounds();
		// The price in deeds is the product of the coordinate differences, not counts, e.g. min
		// sector (2,3) and max (6,5) give (6-2)*(5-3)=8 deeds.
		map.GetCoordinates(bounds.min, out int minX, out int minZ);
		map.GetCoordinates(bounds.max, out int maxX, out int maxZ);
		_price = new ProductCount(new LandDeed(), (maxX - minX) * (maxZ - minZ));
	}

	public override Bounds GetBounds() {
		// The stored center is subtracted from the position, e.g. position (10,0,10) with center
		// (2,0,2) gives a box centered at (8,0,8).
		return new Bounds(transform.position - _areaBounds.center, _areaBounds.size);
	}

	public override void OnFocusGained() {
		base.OnFocusGained();
		ShowHighlight(_clickableBounds.size);
	}

	private void FindOverlappingObstacles() {
		Map map = GameController.map;
		Bounds bounds = GetBounds();
		map.IterateCollidingSectors(bounds, (sec, x, z) => {
			Object o = sec[x, z];
			// Other AreaForSale instances are left out, so their layer is never changed here; an
			// obstacle covering several sectors can be added once per sector.
			if (!(o is AreaForSale) && o is Obstacle) {
				_overlappingObstacles.Add(o as Obstacle);
			}
			return true;
		});
	}

	private void IterateNodes(System.Func<Object, bool> callback) {
		Map map = GameController.map;
		Bounds bounds = GetBounds();
		map.GetCoordinates(bounds.min, out int minX, out int minZ);
		map.GetCoordinates(bounds.max, out int maxX, out int maxZ);
		// Both loops run one sector past the area on every side and skip the inner range, leaving
		// a ring, e.g. range 2..4 in x and z walks 1..5, skips 9 inner cells and visits 16.
		for (int x = minX - 1; x <= maxX + 1; x++) {
			for (int z = minZ - 1; z <= maxZ + 1; z++) {
				if (x >= minX && x <= maxX && z >= minZ && z <= maxZ) {
					// Skip this area's own space
					continue;
				}

				Object sectorObject = map.GetObject(x, z);
				// A false result (IncrementNode on a non-fence) creates a fence at that sector,
				// reserves its space, applies it and runs the callback on it so its counter starts
				// at one.
				if (!callback(sectorObject)) { // No fence there
					Vector3 sectorPosition = map.GetSectorPosition(x, z);
					GameObject fenceObject = ObjectPool.GetObject<GameObject>("Prefabs/AreaForSaleFence");
					fenceObject.transform.SetParent(_fencesContainer, false);
					AreaForSaleFence fence = fenceObject.GetComponent<AreaForSaleFence>();
					fence.transform.position = sectorPosition;
					fence.UpdateReservedSpaceOnMap(false);
					fence.Apply();
					callback(fence);
				}
			}
		}
	}

	private bool IncrementNode(Object o) {
		if (o is AreaForSaleFence) {
			(o as AreaForSaleFence).Increment();
			return true;
		} else {
			return false;
		}
	}

	private bool DecrementNode(Object o) {
		if (o is AreaForSaleFence) {
			(o as AreaForSaleFence).Decrement();
		}
		// Always returning true means IterateNodes never creates fences while the area is being
		// disposed.
		return true;
	}

	protected override void FreeSpaceOnMap() {
		Bounds bounds = GetBounds();
		GameController.map.MarkSectorsFree(bounds, this);
		UpdateNavigationGraph(bounds);
	}

	public override void Dispose() {
		// Each ring fence is decremented before base disposal; AreaForSaleFence disposes itself
		// when its counter reaches zero.
		IterateNodes(DecrementNode);
		ChangeOverlappingObstaclesLayer(LayerMask.NameToLayer("Obstacles"));
		_overlappingObstacles.Clear();
		ObjectPool.Dispose(_sign, 0f);
		_sign = null;
		base.Dispose();
	}

	void OnDrawGizmos() {
		Utils.DrawDebugBounds(GetBounds());
	}

	public override ProductCount GetResource() {
		return new ProductCount(typeof(Experience), Params.GetGeneralGameParam<int>("OBSTACLE_LAND_EXP"));
	}

	public override void DestroyAnimation() {
		ShowSparkles();
		// Particles copy the area's position and scale and go back to the pool after 3 seconds,
		// independently of OnDestroyAnimationEnd, which runs after 1 second.
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.PARTICLES_AREA_FOR_SALE, particles => {
			particles.transform.position = transform.position;
			particles.transform.localScale = transform.localScale;
			ObjectPool.Dispose(particles, 3f);
		});
		Invoke(OnDestroyAnimationEnd, 1f);
	}

	public override ProductCount GetPrice() {
		return _price;
	}

	public override string GetPanelPrefab() {
		return Prefabs.UI_AREA_FOR_SALE_PANEL;
	}

	public override System.Type GetPanelType() {
		return typeof(AreaForSalePanel);
	}

	/// <summary>
	/// Boxed as object by GetConfiguration and cast back in OnRestoreConfiguration.
	/// </summary>
	private struct Config {
		public Bounds areaBounds;
		public Vector3 size;
	}
}
