using System;

/// <summary>
/// Keeps fish goods and fishing gear.
/// </summary>
public class FishingStorage : StorageBuilding
{
	public override Storage GetStorage()
	{
		return Storage.fishingStorage;
	}

	protected override Type[] GetUpgradeResources()
	{
		return new Type[] { typeof(Nail), typeof(Screw) };
	}
}
