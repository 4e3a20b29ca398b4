using System;

/// <summary>
/// The broken bridge to the land for sale: areas can be bought only once it is repaired.
/// </summary>
public class Bridge : Building
{
	public override Type GetPanelType()
	{
		return typeof(BuildingInfoPanel);
	}

	public override bool IsMovable()
	{
		return false;
	}
}
