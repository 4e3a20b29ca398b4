using System;

/// <summary>
/// Grows Apple.
/// </summary>
public class AppleTree : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(Apple);
	}
}
