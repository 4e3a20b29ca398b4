/*
 * Estimates how many treasure chests would unlock the collectible cards that are neither stored
 * nor unlocked, and reports that chest count once.
 */
using System;
using System.Linq;
using UnityEngine;

public class CardsDemandAnalyzer : DemandAnalyzer {
    private const int AVG_CARDS_PER_CHEST = 4;

    public void Calculate(Action<Type, int> callback) {
        var notGroupedCards = Storage.GetProducts<CollectibleProduct>(p => {
            return p.GetStorageCount() == 0 && !p.IsUnlocked();
        });
        int cardsToUnlock = notGroupedCards.Sum(cp => cp.GetLeftToUnlock());
        // Integer division rounds down, so 7 cards left gives 1 chest and fewer than 4 gives 0.
        int chestsNeeded = cardsToUnlock / AVG_CARDS_PER_CHEST;

        callback(typeof(TreasureChestProduct), chestsNeeded);
    }
}
