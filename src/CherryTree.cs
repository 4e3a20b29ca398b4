using System;

/// <summary>
/// Grows Cherry.
/// </summary>
public class CherryTree : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(Cherry);
	}
}
