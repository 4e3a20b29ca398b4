/*
 * Lazily builds one recipe per product type from the Recipes parameter sheet and hands out copies,
 * so callers can change their recipe without affecting the cached one. Entries whose type name
 * does not resolve, or whose ingredient list fails to parse, are skipped. It also spends a list of
 * ingredients from storage and then refreshes the silo indicator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RecipesManager
{
	private static Dictionary<Type, Recipe> recipesDict;

	public static Recipe GetRecipe(Type type)
	{
		if (recipesDict == null)
		{
			Init();
		}
		try
		{
			// A missing type logs an error and the exception is rethrown to the caller.
			return recipesDict[type].Copy();
		}
		catch (Exception ex)
		{
			Debug.LogError("No recipe found for type " + type);
			throw ex;
		}
	}

	public static Recipe GetRecipe<T>()
	{
		return GetRecipe(typeof(T));
	}

	public static void Init()
	{
		recipesDict = new Dictionary<Type, Recipe>();
		Dictionary<string, object> sheet = GameController.parameters.GetSheet("Recipes");
		foreach (string key in sheet.Keys)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)sheet[key];
			// Unknown type names are skipped without logging.
			Type type = Type.GetType(key);
			if (type == null)
			{
				continue;
			}
			Recipe recipe = new Recipe(type, Utils.Cast<int>(dictionary[Params.COUNT])).SetProductionTime(Utils.Cast<int>(dictionary[Params.PRODUCTION_TIME]));
			if (dictionary.ContainsKey(Params.INGREDIENTS))
			{
				Ingredient[] ingredients = GetIngredients(dictionary);
				if (ingredients == null)
				{
					// A recipe with broken ingredients is left out entirely rather than kept
					// without them.
					continue;
				}
				recipe.SetIngredients(ingredients);
			}
			// Keyed by product type; a later entry for the same type replaces an earlier one.
			recipesDict[recipe.product.type] = recipe;
		}
	}

	private static Ingredient[] GetIngredients(Dictionary<string, object> data)
	{
		try
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)data[Params.INGREDIENTS];
			Ingredient[] array = new Ingredient[dictionary.Count];
			int index = 0;
			foreach (string key in dictionary.Keys)
			{
				Type type = Type.GetType(key);
				int count = Utils.Cast<int>(dictionary[key]);
				if (type == null)
				{
					throw new ArgumentException("No type found: " + key);
				}
				// Abstract types are wrapped in AbstractProduct; concrete ones are built from the
				// type directly.
				if (type.IsAbstract)
				{
					array[index++] = new Ingredient(new AbstractProduct(type), count);
				}
				else
				{
					array[index++] = new Ingredient(type, count);
				}
			}
			return array;
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			// Any failure, including a bad count cast, is logged and returns null, so Init drops
			// the recipe.
			return null;
		}
	}

	public static void RemoveIngredientsFromStorage(IEnumerable<Ingredient> ingredients)
	{
		foreach (Ingredient ingredient in ingredients)
		{
			// Gems are spent through SpendConfirmed; every other product uses Spend.
			if (ingredient.product is Gems)
			{
				(ingredient.product as Gems).SpendConfirmed(ingredient.count);
			}
			else
			{
				ingredient.product.Spend(ingredient.count);
			}
		}
		// The indicator is refreshed once, after all ingredients are spent.
		GameController.siloBuilding.RefreshIndicator();
	}
}
