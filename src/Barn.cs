using System;

/// <summary>
/// Keeps animal products, goods and tools.
/// </summary>
public class Barn : StorageBuilding
{
	public override Storage GetStorage()
	{
		return Storage.barn;
	}

	protected override Type[] GetUpgradeResources()
	{
		return new Type[] { typeof(Nail), typeof(Screw), typeof(Bricks) };
	}
}
