using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A building that makes products: its recipes are those of every product whose origin is this
/// building type, lowest unlock level first.
/// </summary>
public abstract class ProductionBuilding : Building
{
	public static List<Recipe> GetRecipesFor(Type origin)
	{
		List<Recipe> recipes = Product.GetProducts<Product>(p => p.GetProductOrigin() == origin)
			.Select(p => RecipesManager.GetRecipe(p.GetType()))
			.ToList();
		recipes.Sort();
		return recipes;
	}

	public virtual IEnumerable<Recipe> GetRecipes()
	{
		return GetRecipesFor(GetType());
	}

	public override Type GetPanelType()
	{
		return typeof(BuildingInfoPanel);
	}
}
