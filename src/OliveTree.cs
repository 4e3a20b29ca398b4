using System;

/// <summary>
/// Grows Olive.
/// </summary>
public class OliveTree : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(Olive);
	}
}
