using System;

/// <summary>
/// Grows CacaoBean.
/// </summary>
public class CacaoTree : FruitTree
{
	public override Type GetProductType()
	{
		return typeof(CacaoBean);
	}
}
