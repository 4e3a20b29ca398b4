using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the farm shop sells: the map objects of the "Buildings" sheet (buildings, animals,
/// decorations) with their prices and unlock levels. The price of an object grows with the
/// instances the farm already has (UpdateItemPrice).
/// </summary>
public class Shop
{
	/// <summary>
	/// One thing for sale.
	/// </summary>
	public class Item
	{
		public Type type;
		public ProductCount price;
		public int minLevel;
		public int maxInstances;

		/// <summary>
		/// How many more the farm may have.
		/// </summary>
		public int GetInstancesLeft()
		{
			int owned = typeof(Building).IsAssignableFrom(type)
				? GameController.instance.GetBuildingsCountForType(type)
				: GameController.instance.GetAnimalsCountForType(type);
			return maxInstances <= 0 ? 1 : Mathf.Max(0, maxInstances - owned);
		}

		/// <summary>
		/// Unlocked at the farm's level and not at its limit.
		/// </summary>
		public bool CanBuy()
		{
			return GameController.farmLevel >= minLevel && GetInstancesLeft() > 0;
		}
	}

	private const string SHEET = "Buildings";
	private const string MAX_INSTANCES = "MAX_INSTANCES";

	private static Shop _instance;
	private readonly Dictionary<Type, Item> _items = new Dictionary<Type, Item>();

	public static Shop instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Shop();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reads the items and their prices from the parameter sheet.
	/// </summary>
	public void InitPrices()
	{
		_items.Clear();
		foreach (string name in GameController.parameters.GetSheet(SHEET).Keys)
		{
			Type type = Type.GetType(name);
			// A row without a PRICE is not for sale (the farm's own buildings, the wild birds, the stalls...);
			// nor is the bridge, repaired where it stands for its PRICE (GetRepairPrice).
			if (type == null || type.IsAbstract || !typeof(MapObject).IsAssignableFrom(type) || !GameController.parameters.HasParam(SHEET, name, Params.PRICE)
				|| type == typeof(Bridge))
			{
				continue;
			}
			_items[type] = new Item
			{
				type = type,
				price = new ProductCount(typeof(Coins), Building.GetParameter<int>(type, Params.PRICE)),
				minLevel = Building.GetParameter<int>(type, Params.MIN_FARM_LEVEL),
				maxInstances = GameController.parameters.HasParam(SHEET, name, MAX_INSTANCES) ? Building.GetParameter<int>(type, MAX_INSTANCES) : 0
			};
		}
	}

	/// <summary>
	/// After a load, the prices follow the instances the farm has.
	/// </summary>
	public static void OnGameLoaded()
	{
		foreach (Item item in instance._items.Values.ToList())
		{
			if (typeof(Animal).IsAssignableFrom(item.type))
			{
				UpdateItemPrice(item.type, GameController.instance.GetAnimalsCountForType(item.type), Building.GetParameter<int>(item.type, Params.PRICE));
			}
		}
	}

	/// <summary>
	/// Sets the price of the next instance: the base price for each one the farm has, plus one.
	/// </summary>
	public static void UpdateItemPrice(Type type, int owned, int basePrice)
	{
		Item item;
		if (instance._items.TryGetValue(type, out item))
		{
			item.price = new ProductCount(item.price.type, basePrice * (owned + 1));
		}
	}

	private static IEnumerable<Type> TypesOf(Type baseType)
	{
		return instance._items.Keys.Where(baseType.IsAssignableFrom);
	}

	public static IEnumerable<Type> buildings
	{
		get { return TypesOf(typeof(Building)); }
	}

	public static IEnumerable<Type> decorations
	{
		get { return TypesOf(typeof(Decoration)); }
	}

	/// <summary>
	/// Special buildings: the ones that neither produce nor store nor house animals.
	/// </summary>
	public static IEnumerable<Type> specials
	{
		get
		{
			return buildings.Where(t => !typeof(ProductionBuilding).IsAssignableFrom(t)
				&& !typeof(AnimalBuilding).IsAssignableFrom(t) && !typeof(StorageBuilding).IsAssignableFrom(t));
		}
	}

	/// <summary>
	/// The crops the fields grow.
	/// </summary>
	public static IEnumerable<Type> crops
	{
		get { return Product.GetProductsOfType(typeof(EssentialProduct)); }
	}

	public static int GetMinLevel(Type type)
	{
		Item item;
		return instance._items.TryGetValue(type, out item) ? item.minLevel : Building.GetParameter<int>(type, Params.MIN_FARM_LEVEL);
	}

	public static ProductCount GetPrice(Type type)
	{
		Item item;
		return instance._items.TryGetValue(type, out item) ? item.price : new ProductCount(typeof(Coins), Building.GetParameter<int>(type, Params.PRICE));
	}

	public static List<Item> GetProducts(Predicate<Item> filter)
	{
		return instance._items.Values.Where(i => filter(i)).ToList();
	}

	public static List<Item> GetProducts(Type baseType)
	{
		return GetProducts(i => baseType.IsAssignableFrom(i.type));
	}

	/// <summary>
	/// The objects of the farm of type T that the shop sells.
	/// </summary>
	public static List<T> GetProducts<T>() where T : MapObject
	{
		return UnityEngine.Object.FindObjectsOfType<T>().Where(o => instance._items.ContainsKey(o.GetType())).ToList();
	}
}
