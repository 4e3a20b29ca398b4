/*
 * Before an action that consumes ingredients runs, IngredientsManager checks that storage holds
 * each required count. If some are short, it offers to buy the shortfall with gems through a
 * confirm dialog, or sends the player to the gem shop when gems themselves are short. Once
 * everything is in storage, it can ask for confirmation before using the last of an essential
 * crop, and then invokes the action. The overloads without checkForLast default it to true. After
 * a gem purchase the last-use check is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class IngredientsManager
{
    public static void TryToUseIngredients(Panel parent, Recipe productRecipe, System.Action doAction)
    {
        TryToUseIngredients(parent, productRecipe.ingredients, doAction, true);
    }

    public static void TryToUseIngredients(Panel parent, Recipe productRecipe, System.Action doAction, bool checkForLast)
    {
        TryToUseIngredients(parent, productRecipe.ingredients, doAction, checkForLast);
    }
    public static void TryToUseIngredients(Panel parent, IEnumerable<Ingredient> ingredients, System.Action doAction)
    {
        TryToUseIngredients(parent, ingredients, doAction, true);
    }
    public static void TryToUseIngredients(Panel parent, IEnumerable<Ingredient> ingredients, System.Action doAction, bool checkForLast)
    {
        // An ingredient is missing when storage holds fewer than its required count; the list is
        // materialised so the dialog and the purchase use the same set.
        var missing = ingredients.Where(ing => ing.product.GetStorageCount() < ing.count).ToList();
        if (missing.Count > 0)
        {
            int value = 0;
            string ingsList =  string.Empty;

            foreach (var ing in missing) {
                // Gems cannot be bought with gems, so a shortage of gems aborts the whole flow at
                // once, even after other missing items were priced.
                if (ing.product is Gems)
                {
                    // After a 0.5 s delay, the parent is dismissed only if its Unity object still
                    // exists, and then the gem shop opens.
                    UIController.instance.Invoke(delegate {
                        if (parent) {
                            parent.Dismiss();
                        }
                        UIController.instance.ShowCurrencyShopPanel(Currency.Gems);
	                }, 0.5f);
	                return;
                }
                // The gem value is truncated to int before multiplying; for example, a value of
                // 2.7 with 3 missing costs 2 × 3 = 6 gems.
                value += (int)ing.product.GetGemsValue() * ing.MissingCount();
                // Builds a space-separated list of type names, used only as the analytics label
                // for the spend.
                ingsList += ing.product.GetType() + " ";
            }
            ProductCount price = new ProductCount(new Gems(), value);

            UIController.instance.ShowConfirmBuyProductDialog(
                parent,
                missing,
                price,
                (AlertDialog dialog) =>
                {
                    // The callback reports whether the purchase went through; when gems run short,
                    // nothing is added and the action does not run.
                    if (price.Spend())
                    {
                        MyGameAnalytics.LogResourceSpend(price, MyGameAnalytics.RESOURCE_FLOW_WAY.ProductOrResource, ingsList);
                        BuyProductsAndRefresh(parent, missing, price);
                        // checkForLast is false here, so a purchase that was just confirmed is not
                        // followed by the last-use prompt.
                        UseIngredients(parent, ingredients, doAction, false);
                        return true;
                    }
                    else
                    {
                        Debug.Log("Not enough gems!");
                        return false;
                    }
                }
            );
        }
        else
        {
            UseIngredients(parent, ingredients, doAction, checkForLast);
        }
    }

    /// <summary>
    /// When checkForLast is set and some essential crop would run out, the action runs only from
    /// the dialog's confirm callback; otherwise it runs at once.
    /// </summary>
    private static void UseIngredients(Panel parent, IEnumerable<Ingredient> ingredients, System.Action doAction, bool checkForLast)
    {
        if (checkForLast)
        {
            var last = GetLastIngredients(ingredients);
            if (last.Count > 0)
            {
                UIController.instance.ShowConfirmUseLastDialog(
                    parent,
                    last,
                    (LastIngredientsDialog dialog) =>
                    {
                        doAction.Invoke();
                        return true;
                    }
                );
                return;
            }
        }
        doAction.Invoke();
    }

    /// <summary>
    /// Only essential products are checked. One counts as last when storage plus crops still
    /// growing in fields is no more than the required amount; for example, need 3, stored 2 and
    /// growing 1 gives 3 ≤ 3, so it is included.
    /// </summary>
    private static List<Ingredient> GetLastIngredients(IEnumerable<Ingredient> ingredients)
    {
        var last = new List<Ingredient>();
        foreach (var ingredient in ingredients)
        {
            if (typeof(EssentialProduct).IsAssignableFrom(ingredient.type))
            {
                int growing = GetGrowingCropCount(ingredient.type);
                if (ingredient.product.GetStorageCount() + growing <= ingredient.count)
                {
                    last.Add(ingredient);
                }
            }
        }
        return last;
    }

    /// <summary>
    /// Sums over every Field building the product count of the recipe it is currently running for
    /// this crop type.
    /// </summary>
    public static int GetGrowingCropCount(Type cropType)
    {
        return GameController.buildings
            .Where(b => b is Field)
            .Sum(f => GetGrowingCropCount(f, cropType));
    }

    private static int GetGrowingCropCount(Building b, Type productType)
    {
        // The cast is safe only because the public overload passes Field buildings alone; an idle
        // field contributes 0.
        var field = b as Field;
        if (!field.productionController.IsIdle())
        {
            var current = field.productionController.currentRecipe;
            return current.product.type.Equals(productType) ? current.product.count : 0;
        }
        return 0;
    }

    /// <summary>
    /// The parent is refreshed only if it is still showing, so its ingredient counts reflect the
    /// purchase.
    /// </summary>
    private static void BuyProductsAndRefresh(Panel parent, IEnumerable<Ingredient> ingredients, ProductCount price)
    {
        BuyInsufficientProducts(ingredients, price);
        if (parent != null && parent.IsShowing())
        {
            parent.Refresh ();
        }
    }

    /// <summary>
    /// Adds each ingredient's missing count to storage; the gems have already been spent by the
    /// caller.
    /// </summary>
    public static void BuyInsufficientProducts(IEnumerable<Ingredient> ingredients, ProductCount price)
    {
        foreach (var ingredient in ingredients)
        {
            Storage.Add(ingredient.type, ingredient.MissingCount());
        }
    }
}
