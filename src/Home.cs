using System;

/// <summary>
/// The farmer's home. Treasure chests bought, won or given are put beside it until opened.
/// </summary>
public class Home : Building
{
	private TreasureChestSpawner _chestSpawner;

	protected override void Awake()
	{
		_chestSpawner = new TreasureChestSpawner(transform);
		base.Awake();
	}

	public void SpawnTreasureChest(Type chestType)
	{
		_chestSpawner.Spawn(chestType);
	}

	public TreasureChestSpawner chestSpawner
	{
		get { return _chestSpawner; }
	}

	public override Type GetPanelType()
	{
		return typeof(HomePanel);
	}

	public override string GetPanelPrefab()
	{
		return Prefabs.UI_HOME_PANEL;
	}

	public override bool IsMovable()
	{
		return false;
	}

	/// <summary>
	/// Order: the building data, then the unopened chests.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		_chestSpawner.WriteState(writer);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_chestSpawner.ReadState(reader);
	}

	protected override void OnResetState()
	{
		base.OnResetState();
		_chestSpawner.Clear();
	}
}
