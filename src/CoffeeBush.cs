using System;

/// <summary>
/// Grows CoffeeBean.
/// </summary>
public class CoffeeBush : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(CoffeeBean);
	}
}
