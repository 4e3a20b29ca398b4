using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What each treasure chest holds and what it costs. A chest's content is a list of entries
/// (product type, least count, most count); an abstract type such as FarmTool or CollectibleItem
/// stands for random products of that kind, drawn by their draw chance.
/// </summary>
public static class TreasureChestsManager
{
	private class Entry
	{
		public readonly Type type;
		public readonly int min;
		public readonly int max;

		public Entry(Type type, int min, int max)
		{
			this.type = type;
			this.min = min;
			this.max = max;
		}
	}

	private static readonly Dictionary<Type, Entry[]> CONTENT = new Dictionary<Type, Entry[]>
	{
		{ typeof(TreasureChestSilver), new[] {
			new Entry(typeof(Coins), 100, 300),
			new Entry(typeof(FarmTool), 1, 2),
			new Entry(typeof(CollectibleItem), 3, 3) } },
		{ typeof(TreasureChestGold), new[] {
			new Entry(typeof(Coins), 300, 600),
			new Entry(typeof(Gems), 1, 3),
			new Entry(typeof(FarmTool), 2, 4),
			new Entry(typeof(CollectibleItem), 3, 6) } },
		{ typeof(TreasureChestPurple), new[] {
			new Entry(typeof(Gems), 5, 10),
			new Entry(typeof(FarmTool), 3, 6),
			new Entry(typeof(CollectibleItem), 6, 9) } },
		{ typeof(ChristmasGiftBox), new[] {
			new Entry(typeof(Coins), 200, 500),
			new Entry(typeof(FarmTool), 2, 3),
			new Entry(typeof(CollectibleItem), 3, 3) } },
	};

	/// <summary>
	/// General sheet keys (with "_PRICE") of the chests sold for gems.
	/// </summary>
	private static readonly Dictionary<Type, string> PRICE_KEYS = new Dictionary<Type, string>
	{
		{ typeof(TreasureChestSilver), "IAP_CHEST_SILVER" },
		{ typeof(TreasureChestGold), "IAP_CHEST_GOLDEN" },
		{ typeof(TreasureChestPurple), "IAP_CHEST_PURPLE" },
	};

	/// <summary>
	/// The price in gems of a chest type, from the General sheet.
	/// </summary>
	public static ProductCount GetTreasureChestPrice(Type chestType)
	{
		string key;
		int price = PRICE_KEYS.TryGetValue(chestType, out key) ? Params.GetGeneralGameParam<int>(key + "_PRICE") : 0;
		return new ProductCount(typeof(Gems), price);
	}

	/// <summary>
	/// For each content type of the chest: { least count, most count }.
	/// </summary>
	public static Dictionary<Type, int[]> GetContentHistogram(Type chestType)
	{
		return CONTENT[chestType].ToDictionary(e => e.type, e => new[] { e.min, e.max });
	}

	/// <summary>
	/// Draws what one chest of the type gives. Cards are drawn one by one among the collectibles
	/// that can still be collected; other abstract types give the drawn count of one random
	/// unlocked product of that kind.
	/// </summary>
	public static List<ProductCount> DrawContent(Type chestType)
	{
		List<ProductCount> items = new List<ProductCount>();
		foreach (Entry e in CONTENT[chestType])
		{
			int count = UnityEngine.Random.Range(e.min, e.max + 1);
			if (count <= 0)
			{
				continue;
			}
			if (e.type == typeof(CollectibleItem))
			{
				for (int i = 0; i < count; i++)
				{
					List<Product> cards = Product.GetProducts<CollectibleProduct>(p => p.IsUnlocked() == false && p.CanCollect(1) && p.GetMinLevel() <= GameController.farmLevel);
					if (cards.Count == 0)
					{
						break;
					}
					Add(items, cards.RandomWithWeight(p => p.GetDrawChance()), 1);
				}
			}
			else if (e.type.IsAbstract)
			{
				List<Product> products = Product.GetProductsForLevel(e.type, GameController.farmLevel);
				if (products.Count > 0)
				{
					Add(items, products.RandomWithWeight(p => p.GetDrawChance()), count);
				}
			}
			else
			{
				items.Add(new ProductCount(e.type, count));
			}
		}
		return items;
	}

	private static void Add(List<ProductCount> items, Product product, int count)
	{
		ProductCount existing = items.FirstOrDefault(pc => pc.product.Equals(product));
		if (existing != null)
		{
			items[items.IndexOf(existing)] = new ProductCount(product, existing.count + count);
		}
		else
		{
			items.Add(new ProductCount(product, count));
		}
	}
}
