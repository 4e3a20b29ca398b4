/*
 * Describes what one production run needs and yields: ingredients, a duration in seconds, and a
 * reward whose first item is the produced good and whose second is the experience gained. Setters
 * return the recipe for chaining; Copy and Reset rebuild the reward from another recipe's items,
 * with Reset going back to the configured recipe. Recipes sort by the minimum farm level of their
 * product.
 */
using System;
using System.Linq;

public class Recipe : IComparable<Recipe>
{
	private Ingredient[] _ingredients = new Ingredient[0];

	private Reward _reward;

	private int _productionTime;

	public Ingredient[] ingredients
	{
		get
		{
			return _ingredients;
		}
	}

	public int quantity
	{
		get
		{
			// Amount of the produced good per run, taken from the first reward item.
			return _reward.items[0].count;
		}
	}

	public int productionTime
	{
		get
		{
			return _productionTime;
		}
	}

	public int singleProductionTime
	{
		get
		{
			// Integer division: 100 seconds for 3 items gives 33.
			return _productionTime / quantity;
		}
	}

	public Reward reward
	{
		get
		{
			return _reward;
		}
	}

	public ProductCount product
	{
		get
		{
			return _reward.items[0];
		}
	}

	public int minFarmLevel
	{
		get
		{
			return product.product.GetMinLevel();
		}
	}

	private Recipe(Recipe other)
	{
		Apply(other);
	}

	public Recipe(Type producedGood, int quantity)
	{
		_reward = new Reward(new ProductCount(producedGood, quantity), new ProductCount(new Experience(), Product.GetParameter<int>(producedGood, Params.EXPERIENCE)));
	}

	private void Apply(Recipe recipe)
	{
		_reward = new Reward(recipe.reward.items);
		// The ingredient array is shared with the source recipe, not copied.
		_ingredients = recipe.ingredients;
		_productionTime = recipe._productionTime;
	}

	public Recipe SetIngredients(params Ingredient[] ingredients)
	{
		_ingredients = ingredients;
		return this;
	}

	public bool HasAllIngredients()
	{
		return _ingredients.All((Ingredient i) => i.CanSpend());
	}

	public Recipe SetProductionTime(int productionTime)
	{
		_productionTime = productionTime;
		return this;
	}

	public Recipe Copy()
	{
		return new Recipe(this);
	}

	public void Reset()
	{
		Recipe recipe = RecipesManager.GetRecipe(product.type);
		Apply(recipe);
	}

	public override string ToString()
	{
		return "Recipe for " + _reward.items[0].type.Name;
	}

	public int CompareTo(Recipe other)
	{
		int minLevel = product.product.GetMinLevel();
		int otherMinLevel = other.product.product.GetMinLevel();
		if (minLevel > otherMinLevel)
		{
			return 1;
		}
		if (minLevel < otherMinLevel)
		{
			return -1;
		}
		return 0;
	}

	public int GetTotalProductionTime()
	{
		// With no ingredients, or a first ingredient of the same product, only this recipe's own
		// time counts.
		if (_ingredients.Length == 0 || _ingredients[0].type == product.type)
		{
			return _productionTime;
		}
		// Adds each ingredient's single-item time multiplied by its count, e.g. 60 plus 2 items at
		// 30 seconds gives 120.
		return _productionTime + _ingredients.Sum((Ingredient i) => RecipesManager.GetRecipe(i.type).singleProductionTime * i.count);
	}
}
