using System;

/// <summary>
/// Grows Blackberry.
/// </summary>
public class BlackberryBush : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(Blackberry);
	}
}
