/*
 * Drives a started game through its static singletons and checks gems and storage counts. It
 * covers products by level and weighted draws, gem spends that are kept or given back on a save, a
 * missing ingredient bought with gems, and a silo upgrade paid partly with gems. Each test starts
 * its own game and disposes it when its using block ends.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The product catalogue and bank, recipes with missing ingredients bought for gems, storage upgrades from a tap on the silo.</summary>
public class FarmTests
{
    /// <summary>
    /// Fails unless a panel of type T shows within the limit of 60 given to RunUntil, then returns
    /// the current panel cast to T.
    /// </summary>
    static T Shown<T>(GameHost game) where T : Panel
    {
        Assert.True(game.RunUntil(() => Panel.IsShowing<T>(), 60));
        return (T)Panel.current;
    }

    [Fact]
    public void CatalogueDrawsUnlockedProductsAndBankGivesBackUnconfirmedGemsOnSave()
    {
        using (var game = LoadedGame.Start())
        {
            var forLevel3 = Product.GetProductsForLevel<Product>(3);
            Assert.Contains(new Milk(), forLevel3);
            Assert.DoesNotContain(new Honey(), forLevel3);
            Type drawn = Product.RandomizeProduct(3, typeof(AnimalProduct));
            Assert.True(typeof(AnimalProduct).IsAssignableFrom(drawn) && Product.GetMinLevel(drawn) <= 3);
            // A weighted draw over one product of small chance (a chest's last card) never comes back empty, however the draw falls.
            Product[] lastOne = { new Milk() };
            Assert.DoesNotContain(null, Enumerable.Range(0, 100000).Select(i => lastOne.RandomWithWeight(p => 0.1f)));

            int gems = GameController.store.gems;
            Assert.True(new ConfirmableProductCount(typeof(Gems), 5).Spend());
            var confirmed = new ConfirmableProductCount(typeof(Gems), 3);
            Assert.True(confirmed.Spend());
            confirmed.Confirm();
            Assert.Equal(gems - 8, GameController.store.gems);
            // Both spends leave the store at once, 8 gems short. After the save only the confirmed
            // 3 stay spent, so 100 gems would go to 92, then to 97.
            TimeSync.DEBUG_OFFSET = -2;
            try { GameSerializer.instance.SaveStateSync(); } finally { TimeSync.DEBUG_OFFSET = 0; }
            Assert.Equal(gems - 3, GameController.store.gems);
        }
    }

    [Fact]
    public void MissingIngredientsAreBoughtWithGemsBeforeTheRecipeRuns()
    {
        using (var game = LoadedGame.Start())
        {
            Recipe recipe = RecipesManager.GetRecipe<ChickenFeed>();
            Assert.Equal(new Ingredient(typeof(Wheat), 2).ToString(), recipe.ingredients.Single().ToString());
            // Adding 1 minus the current count sets wheat to exactly 1, while the recipe needs 2.
            Storage.Add(typeof(Wheat), 1 - Storage.GetCount(typeof(Wheat)));
            int gems = GameController.store.gems;
            bool done = false;
            // Once the missing wheat is bought, the callback takes both from storage: 1 owned plus
            // 1 bought minus 2 leaves 0, for a cost of 1 gem.
            IngredientsManager.TryToUseIngredients(null, recipe, () => { RecipesManager.RemoveIngredientsFromStorage(recipe.ingredients); done = true; });
            var dialog = Shown<AlertDialog>(game);
            dialog.transform.Find("PositiveButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(done);
            Assert.Equal(gems - 1, GameController.store.gems);
            Assert.Equal(0, Storage.GetCount(typeof(Wheat)));
        }
    }

    [Fact]
    public void SiloCapacityIsUpgradedWithItsResourcesOneOfThemBoughtWithGems()
    {
        using (var game = LoadedGame.Start())
        {
            Silo silo = GameController.siloBuilding;
            int level = silo.currentLevel, capacity = silo.GetStorage().capacity;
            var ingredients = silo.GetUpgradeIngredients();
            GameController.farmLevel = 1;
            // Fills the silo to nine tenths of its capacity, for example to 45 of 50.
            Storage.Add(typeof(Wheat), capacity * 9 / 10 - Storage.silo.count);
            var demand = new System.Collections.Generic.Dictionary<Type, int>();
            new StorageUpgradeAnalyzer().Calculate((type, count) => demand[type] = count);
            Assert.Equal(ingredients.Select(i => i.count), ingredients.Select(i => demand[i.type]));
            // With the second and third resources stored, only the first is missing, and its row
            // is the content's first child.
            Storage.Add(ingredients[1].type, ingredients[1].count);
            Storage.Add(ingredients[2].type, ingredients[2].count);
            silo.OnClick(null);
            var panel = Shown<StorageBuildingUpgradePanel>(game);
            int gems = GameController.store.gems;
            // The last missing resource is bought with gems on its row.
            panel.transform.Find("Wrapper/Content").GetChild(0).GetComponentInChildren<RushButton>().GetComponent<Button>().onClick.Invoke();
            Assert.Equal(gems - ingredients[0].count * (int)ingredients[0].product.GetGemsValue(), GameController.store.gems);
            panel.transform.Find("Wrapper/Content/UpgradeButton").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(level + 1, silo.currentLevel);
            Assert.True(silo.GetStorage().capacity > capacity);
            // The upgrade consumes all three resources, including the one bought with gems.
            Assert.All(ingredients, i => Assert.Equal(0, Storage.GetCount(i.type)));
        }
    }
}
