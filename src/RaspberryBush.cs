using System;

/// <summary>
/// Grows Raspberry.
/// </summary>
public class RaspberryBush : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(Raspberry);
	}
}
