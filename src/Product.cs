/*
 * Product is the base of every product. Per-type data, such as price, level, gems, points and
 * order limits, is read from the "Products" parameter sheet, keyed by the short class name.
 * Storage operations go to Storage, keyed by the runtime type. Static helpers enumerate or
 * randomly pick product types from the sheet's row keys and create instances by reflection.
 * Equality and hashing depend only on the runtime type, so any two instances of the same class are
 * interchangeable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;
using SmartLocalization;
using System.Linq;

public abstract class Product
{
    public abstract class ProductComparer : IComparer<Product>
    {
        public abstract int Compare(Product x, Product y);
    }

    /// <summary>
    /// Ascending by sell price read from the sheet.
    /// </summary>
    public class PriceComparer : ProductComparer
    {
        public override int Compare(Product x, Product y)
        {
            return x.GetSellPrice().CompareTo(y.GetSellPrice());
        }
    }

    /// <summary>
    /// Ascending by current storage count.
    /// </summary>
    public class CountComparer : ProductComparer
    {
        public override int Compare(Product x, Product y)
        {
            return x.GetStorageCount().CompareTo(y.GetStorageCount());
        }
    }

    public abstract Transform GetAnimationTarget();

    /// <summary>
    /// A QUANTITY_MAX of 0 means the limit is derived from the cargo wait time and the recipe's
    /// production time, then clamped to the seed range for essential products or to the product
    /// range otherwise. Example: wait max 3600 and production time 300 give round(3600 × 0.42 /
    /// 300) + 1 = round(5.04) + 1 = 6, before clamping.
    /// </summary>
    public int GetMaxProductCountPerOrder()
    {
        int max = GetParameter<int>(GetType(), Params.QUANTITY_MAX);
        if (max == 0)
        {
            max = Mathf.RoundToInt(Params.GetGeneralGameParam<int>("ORDER_CARGO_WAIT_TIME_MAX") * 0.42f / RecipesManager.GetRecipe(GetType()).productionTime) + 1;
            if (typeof(EssentialProduct).IsAssignableFrom(GetType()))
            {
                max = Mathf.Clamp(max, Params.GetGeneralGameParam<int>("ORDER_SEED_QUANTITY_MIN"), Params.GetGeneralGameParam<int>("ORDER_SEED_QUANTITY_MAX"));
            }
            else
            {
                max = Mathf.Clamp(max, Params.GetGeneralGameParam<int>("ORDER_PRODUCT_QUANTITY_MIN"), Params.GetGeneralGameParam<int>("ORDER_PRODUCT_QUANTITY_MAX"));
            }
        }
        return max;
    }

    public static Type RandomizeProduct(int forLevel, Type productType, Predicate<Type> filter = null)
    {
        return RandomizeProduct(0, forLevel, productType, "Products", filter);
    }

    public static Type RandomizeProduct(int minLevel, int maxLevel, Type productType, Predicate<Type> filter = null)
    {
        return RandomizeProduct(minLevel, maxLevel, productType, "Products", filter);
    }

    /// <summary>
    /// Each sheet key is resolved with Type.GetType and kept if it derives from productType, is not
    /// a ConstructionResource, has a min farm level between minLevel and the current upper bound,
    /// and passes the filter. On no match, the upper bound drops by one and the search repeats.
    /// Wheat is returned once the bound reaches minLevel with nothing found. Example: minLevel 0
    /// and maxLevel 2 with no match try 2 and then 1, then return Wheat.
    /// </summary>
    public static Type RandomizeProduct(int minLevel, int maxLevel, Type productType, string sheetName, Predicate<Type> filter = null)
    {
        var sheet = GameController.parameters.GetSheet(sheetName);
        var typesNames = new List<string>();

        int iterationLevel = maxLevel;
        while (typesNames.Count == 0)
        {
            typesNames = sheet.Keys
                .Where(typeName =>
                {
                    var type = Type.GetType(typeName);
                    var min = GetParameter<int>(type, Params.MIN_FARM_LEVEL);
                    return productType.IsAssignableFrom(type)
                        && !typeof(ConstructionResource).IsAssignableFrom(type)
                        && min <= iterationLevel
                        && min >= minLevel
                        && (filter == null || filter(type));
                }).ToList();

            iterationLevel--;
            if (typesNames.Count == 0 && iterationLevel <= minLevel)
            {
                return typeof(Wheat);
            }
        }
        // Picks one of the matching names through Utils.Random and resolves it back to a Type.
        return Type.GetType(Utils.Random(typesNames));
    }

    public static List<Product> GetProducts<T>(Predicate<Product> filter) {
		return GetProducts(typeof(T), filter);
	}

	/// <summary>
	/// Instantiates every product listed in the sheet to test it, so each needs a parameterless
	/// constructor. The filter is invoked directly and must not be null here.
	/// </summary>
	public static List<Product> GetProducts(Type commonType, Predicate<Product> filter) {
        var sheet = GameController.parameters.GetSheet("Products");
        var types = new List<Product>();

        foreach (var typeName in sheet.Keys)
        {
            var candidate = Product.FromName<Product>(typeName);
            if (commonType.IsAssignableFrom(candidate.GetType()) && filter(candidate))
            {
                types.Add(candidate);
            }
        }

        return types;
	}

	/// <summary>
	/// Like GetProducts, but tests the types only, without creating instances or applying a filter.
	/// </summary>
	public static List<Type> GetProductsOfType(Type categoryType)
	{
		var sheet = GameController.parameters.GetSheet("Products");
		var result = new List<Type>();
	
		foreach (var typeName in sheet.Keys)
		{
			var candidate = Type.GetType(typeName);
			if (categoryType.IsAssignableFrom(candidate))
			{
				result.Add(candidate);
			}
		}
	
		return result;
	}

	public static List<Product> GetProductsForLevel<T>(int level) {
		return GetProductsForLevel(typeof(T), level, p => true);
	}

	public static List<Product> GetProductsForLevel<T>(int level, Predicate<Product> filter) {
		return GetProductsForLevel(typeof(T), level, filter);
	}

	/// <summary>
	/// Uses the instance GetMinLevel, so overrides such as the collectible level 0 are honoured; a
	/// null filter is turned into a level-only check.
	/// </summary>
	public static List<Product> GetProductsForLevel(Type commonType, int level, Predicate<Product> filter = null) {
		return GetProducts(commonType, p => p.GetMinLevel() <= level && (filter == null || filter(p)));
	}

	public static int GetMinLevel( Type type) {
		return GetParameter<int>(type, Params.MIN_FARM_LEVEL);
	}

	/// <summary>
	/// Needs a public parameterless constructor; the cast throws if the created object is not a T.
	/// </summary>
	public static T FromType<T>(Type type) {
		return (T)Activator.CreateInstance(type);
	}

	public static T FromName<T>(string name) {
		return Product.FromType<T>(Type.GetType(name));
	}

	/// <summary>
	/// Rows are keyed by type.Name, so two classes with the same short name share one row.
	/// </summary>
	public static T GetParameter<T>(Type type, string param) {
        return GameController.parameters.GetParam<T>("Products", type.Name, param);
	}

	public static int GetSellPrice(Type type) {
        return GetParameter<int>(type, Params.SELL_PRICE);
	}

	public int GetSellPrice() {
		return GetSellPrice(GetType());
	}

	public virtual int GetExpPoints() {
		return GetParameter<int>(GetType(), Params.EXPERIENCE);
	}

	public virtual int GetMinLevel() {
		return GetMinLevel(GetType());
	}

	public virtual bool IsUnlocked() {
		return GetMinLevel() <= GameController.farmLevel;
	}

	/// <summary>
	/// Fishing rods use the "Rod." key prefix; all other types use "Product.".
	/// </summary>
	public static string GetName(Type t) {
		if (typeof(FishingRod).IsAssignableFrom(t))
		{
			return Utils.GetLocalized("Rod." + t.Name);
		}
		return Utils.GetLocalized("Product." + t.Name);
	}

	public static string GetName(string typeName) {
		return ("Product." + typeName).Localize();
	}

	public virtual string GetName() {
		return GetName(GetType());
	}

	public virtual Type GetProductOrigin() {
		return null;
    }

	public virtual string GetDescription() {
		return GetDescription(this);
	}

	/// <summary>
	/// Types that are not products fall back to a "&lt;full type name&gt;.Description" key.
	/// </summary>
	public static string GetDescription(Type t) {
		if (typeof(Product).IsAssignableFrom(t)) {
			Product p = Activator.CreateInstance(t) as Product;
			return GetDescription(p);
		}

		return (t + ".Description").Localize();
	}

	/// <summary>
	/// The branch order matters because a type can match several tests. An essential product shows
	/// its production time minus the Field time bonus, for example 120 s minus 20 s gives 100 s.
	/// Animal, fruit and other producible products localize their origin type with an "Animal." or
	/// "Building." prefix and insert it into the matching "&lt;kind&gt;.Description" format. Fruit
	/// is tested before Producable, so Apple uses the Fruit format.
	/// </summary>
	private static string GetDescription(Product p) {
		string productOrigin;
		string d = string.Empty, keyPrefix = string.Empty;

		if (p is EssentialProduct) {
			Recipe r = RecipesManager.GetRecipe(p.GetType());
			int reduction = (int)GameController.bonuses.GetBonusTypeCount<Time>(typeof(Field), r);
			TimeSpan t = Utils.TimeSpanFromSeconds(r.productionTime - reduction);
			return Utils.GetLocalized("EssentialProduct.Description", Utils.FormatCompact(t));
		}
		
		if (p is AnimalProduct) {
			keyPrefix = "Animal.";
			d = "AnimalProduct.";
		} else if (p is Fruit) {
            d = "Fruit.";
            keyPrefix = "Building.";
        } else if (p is FishProduct) {
            return Utils.GetLocalized("Product.FishProduct.Description");
        } else if (p is Producable) {
            keyPrefix = "Building.";
            d = "Producable.";
        } else if (p is FarmTool) {
			return Utils.GetLocalized("UI.GetFromChests") + " " + Utils.GetLocalized("Product." + p.GetType () + ".Description");
		} else if (p is FishingRod) {
			return p.GetDescription();
		} else {
			return ("Product." + p.GetType () + ".Description").Localize();
		}

        productOrigin = (keyPrefix + p.GetProductOrigin ()).Localize();

        return string.Format((d + "Description").Localize(), productOrigin);
	}

	/// <summary>
	/// Formats stored count over required count, for example "2/5".
	/// </summary>
	public string FormatCount (int count)
	{
		return string.Format ("{0}/{1}", GetStorageCount (), count);
	}

	public virtual bool Spend(int amount) {
        return Storage.Remove(GetType(), amount);
    }

    public bool Collect()
    {
        return Collect(1);
    }

    public virtual bool Collect(int amount) {
        return Storage.Add(GetType(), amount);
    }

    public virtual bool CanCollect (int amount)
    {
        return Storage.CanAdd (GetType (), amount);
    }

    public virtual int GetStorageCount()
    {
        return Storage.GetCount(GetType());
    }

    /// <summary>
    /// Unity's integer Random.Range excludes the maximum, so a parameter of 5 yields 1 to 4.
    /// </summary>
    public virtual int GetRandomQuantity() {
        return UnityEngine.Random.Range(1, Params.GetGeneralGameParam<int>("TREASURE_CHEST_MAX_AMOUNT_PER_COMMON_ITEM"));
    }

    /// <summary>
    /// A product with no DRAW_CHANCE entry gets weight 1.
    /// </summary>
    public virtual float GetDrawChance() {
        if(GameController.parameters.HasParam("Products", GetType().Name, Params.DRAW_CHANCE))
            return GetParameter<float>(GetType(), Params.DRAW_CHANCE);
        return 1;
    }

	public virtual float GetPoints() {
		return GetParameter<float>(GetType(), Params.POINTS);
	}

    public virtual void DisplaySprite(Image image) {
        UIController.DisplaySprite(GetType(), image);
    }

    /// <summary>
    /// A GEMS value of 0 or less falls back to the min farm level, so a level 7 product with no
    /// gems value is worth 7 gems.
    /// </summary>
    public virtual float GetGemsValue()
    {
        float gems = GetParameter<float>(GetType(), Params.GEMS);
        return gems > 0 ?
            gems : GetMinLevel();
    }

    private static int Compare(int l, int r)
    {
        if (l > r)
        {
            return 1;
        }
        else if (l < r)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Equal whenever the runtime types match, whatever the instance state; GetHashCode is
    /// consistent with this.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj != null && GetType().Equals(obj.GetType());
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode() * 31;
    }
}
