using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes buyers' orders from the products the farm can make at its level: each order asks for 1
/// to ORDER_MAX_PRODUCTS kinds, each in 1 to its maximum count per order.
/// </summary>
public static class OrdersGenerator
{
	private const int TRAIN_ORDERS = 3;
	private const int ORDER_MAX_PRODUCTS = 3;

	/// <summary>
	/// The orders of a train: one per wagon.
	/// </summary>
	public static List<Order> GenerateTrainOrders()
	{
		List<Order> orders = new List<Order>();
		for (int i = 0; i < TRAIN_ORDERS; i++)
		{
			orders.Add(GenerateOrder(GameController.farmLevel));
		}
		return orders;
	}

	/// <summary>
	/// An order of storage products available at the level.
	/// </summary>
	private static Order GenerateOrder(int level)
	{
		List<Product> candidates = Product.GetProductsForLevel<StorageProduct>(level);
		int kinds = Mathf.Min(Random.Range(1, ORDER_MAX_PRODUCTS + 1), candidates.Count);
		List<ProductCount> products = new List<ProductCount>();
		foreach (Product product in candidates.OrderBy(p => Random.value).Take(kinds))
		{
			int count = Random.Range(1, product.GetMaxProductCountPerOrder() + 1);
			products.Add(new ProductCount(product, count));
		}
		return new Order(products);
	}
}
