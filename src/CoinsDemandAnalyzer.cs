/*
 * Reports the coins still missing to repair unlocked buildings and to buy the animals and
 * buildings the shop still allows, less the coins already held.
 */
using System;
using System.Linq;
using UnityEngine;

public class CoinsDemandAnalyzer : DemandAnalyzer {
    public void Calculate(Action<System.Type, int> callback) {
        var toRepair = GameController.buildings.Where(b => b.IsUnlocked() && !b.IsRepaired());
        // Needed for unrepaired buildings
        int repairs = toRepair.Sum(b => b.GetRepairPrice().count);

        // Needed for buing new buildings and animals ?
        System.Type animalType = typeof(Animal);
        System.Type buildingType = typeof(Building);
        var itemsInShop = Shop.GetProducts(item => {
            return item.CanBuy() && (animalType.IsAssignableFrom(item.type) || buildingType.IsAssignableFrom(item.type));
        });
        // Each shop item adds its price once for every instance still available, so a price of 100
        // with 3 left adds 300.
        repairs += itemsInShop.Sum(item => item.price.count * item.GetInstancesLeft());

        // Clamped at zero so a surplus reports nothing; for example, 500 needed with 800 held
        // gives 0.
        repairs = Mathf.Max(repairs - GameController.store.coins, 0);
        callback(typeof(Coins), repairs);
    }
}
