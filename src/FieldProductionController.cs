/// <summary>
/// Production of a field or a fruit tree: the grown crop stays on it until it is harvested, and
/// nothing starts again on its own.
/// </summary>
public class FieldProductionController : BuildingProductionController
{
	public override void Awake()
	{
		base.Awake();
		SetAutoFinalize(false);
		SetAutoStart(false);
	}

	/// <summary>
	/// The harvest already moved the crop to the storage.
	/// </summary>
	protected override void OnProductionFinalized(Recipe result)
	{
	}
}
