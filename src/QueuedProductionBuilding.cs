/// <summary>
/// A production building whose orders wait in a queue.
/// </summary>
public abstract class QueuedProductionBuilding : ProductionBuilding
{
	private QueuedProductionController _productionController;

	protected override void Awake()
	{
		// The controller is fetched or added before base.Awake, so it is in place for whatever the
		// base runs there.
		_productionController = Utils.GetOrAddComponent<QueuedProductionController>(gameObject);
		base.Awake();
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		// The controller restores its state only after the base class has handled the loaded game.
		_productionController.RestoreState();
	}

	public QueuedProductionController productionController
	{
		get { return _productionController; }
	}

	public override string GetPanelPrefab()
	{
		return Prefabs.UI_PRODUCTION_BUILDING_PANEL;
	}

	public override void WriteState(ES2Writer writer)
	{
		// The controller's data follows the base state, and ReadState reads the two in that same
		// order.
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
		// The controller's OnReset also clears the waiting queue.
		_productionController.OnReset();
	}
}
