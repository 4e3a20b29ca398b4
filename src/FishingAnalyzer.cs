/*
 * Once the boat is repaired, reports fishing demand in several passes: missing upgrade ingredients
 * for repaired sectors below their max level, and missing prices of sector locks. It then reports
 * lures for the fish in repaired sectors, fishing nets for the fish that board and train orders
 * need beyond the fish fillets and shrimp in stock, and upgrade prices of rods that can be
 * upgraded. SumFromOrders does the order counting. The same type can reach the callback several
 * times, so the receiver has to sum the calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FishingAnalyzer : DemandAnalyzer {
    public void Calculate(Action<System.Type, int> callback) {
        if (GameController.boat.IsRepaired()) {
            // Can upgrade fishing sectors
            var sectorsToUpgrade = GameController.fishingSectors.Where(fs => fs.IsRepaired() && fs.currentLevel < fs.GetMaxLevel());
            foreach (FishingSector sector in sectorsToUpgrade) {
                List<Ingredient> ingredients = sector.GetUpgradeIngredients();
                ingredients.ForEach(i => callback(i.type, i.MissingCount()));
            }

            // Can unlock fishing sectors
            var lockedSectors = GameController.obstacles.Values
                .Where(o => o.instance is FishingSectorLock)
                .Select(o => o.instance as FishingSectorLock);
            foreach (FishingSectorLock sectorLock in lockedSectors) {
                ProductCount price = sectorLock.GetPrice();
                callback(price.type, price.MissingCount());
            }

            // Nets (actual demand)
            var repairedSectors = GameController.fishingSectors.Where(fs => fs.IsRepaired());
            // During an active fishing event each fish counts five times, so a sector with fill 3
            // adds 15 instead of 3.
            int eventFactor = 1;
            if (GameController.fishingEventsBoard.eventController.isEventActive) {
                eventFactor = 5;
            }
            int netsNeeded = 0;
            foreach (FishingSector sector in repairedSectors) {
                int fish = sector.fill;
                netsNeeded += fish * eventFactor;
            }
            // Decrese the count for already existing lures (only 1 item here, so).
            netsNeeded -= Storage.fishingStorage.GetItems().Sum(pair => typeof(Lure).IsAssignableFrom(pair.Key) ? pair.Value : 0);
            if (netsNeeded > 0) {
                callback(typeof(Lure), netsNeeded);
            }

            // Fish needed for sale
            int fishNeededForSale = SumFromOrders(GameController.ordersBoard.GetOrderSlots().Select(s => s.order));
            fishNeededForSale += SumFromOrders(GameController.trainStation.train.orders);
            int inStock = Storage.GetCount(typeof(FishFillet)) + Storage.GetCount(typeof(Shrimp));

            // This count is passed without a check, so more fish in stock than needed sends a
            // negative number.
            callback(typeof(FishingNetProduct), fishNeededForSale - inStock);

            // Fishing rods can be upgraded
            List<FishingRod> rods = FishingRegistry.instance.GetFishingRodsList();
            foreach (FishingRod rod in rods) {
                if (rod.CanUpgrade()) {
                    ProductCount price = rod.GetUpgradePrice();
                    callback(price.type, price.MissingCount());
                }
            }

        }
    }

    /// <summary>
    /// For each order product it counts the product itself if it is a fish, plus the fish counts in
    /// its recipe's ingredients, and it skips null orders. For example, an entry with count 3 whose
    /// recipe uses 2 fish adds 2, because the recipe part is not multiplied by the entry's count.
    /// </summary>
    private int SumFromOrders(IEnumerable<Order> orders) {
        int sum = 0;
        foreach (var order in orders) {
            if (order != null) {
                sum += order.products.Sum(pc => {
                    int res = 0;
                    if (pc.product is FishProduct) {
                        res += pc.count;
                    }
                    res += RecipesManager.GetRecipe(pc.type).ingredients.Sum(i => (i.product is FishProduct) ? i.count : 0);
                    return res;
                });
            }
        }
        return sum;
    }
}
