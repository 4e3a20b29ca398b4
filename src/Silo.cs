using System;

/// <summary>
/// Keeps crops and fruit.
/// </summary>
public class Silo : StorageBuilding
{
	public override Storage GetStorage()
	{
		return Storage.silo;
	}

	protected override Type[] GetUpgradeResources()
	{
		return new Type[] { typeof(Nail), typeof(Screw), typeof(Bricks) };
	}
}
