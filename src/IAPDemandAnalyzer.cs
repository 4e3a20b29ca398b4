using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPDemandAnalyzer {
    private Dictionary<System.Type, int> _productNeeds = new Dictionary<System.Type, int>();
    private List<DemandAnalyzer> _demandAnalyzers;

    public IAPDemandAnalyzer() {
        _demandAnalyzers = new List<DemandAnalyzer>() {
            new CoinsDemandAnalyzer(),
            new StorageUpgradeAnalyzer(),
            new ObstaclesAnalyzer(),
            new FishingAnalyzer(),
            new CardsDemandAnalyzer(),
            new GemsDemandAnalyzer()
        };
    }

	/// <summary>
	/// Clears all needs and rebuilds them from every analyzer in list order.
	/// </summary>
	public void Recalculate () {
        _productNeeds.Clear();
        foreach (DemandAnalyzer analyzer in _demandAnalyzers) {
            analyzer.Calculate(Add);
        }
	}

    /// <summary>
    /// Counts of zero or less are dropped, and repeated types add up.
    /// </summary>
    private void Add(System.Type type, int count) {
        if (count <= 0) {
            return;
        }
        if (!_productNeeds.ContainsKey(type)) {
            _productNeeds[type] = 0;
        }
        _productNeeds[type] += count;
    }

    /// <summary>
    /// Returns suitablility for the item. This number will be very close to 0 for items
    /// that will not affect the users' economity significantly, and greated that 0
    /// for the items that are valuable for the user (in the order where they are going to be valuable).
    /// </summary>
    /// <returns>The demand score of the item.</returns>
    /// <param name="item">Item.</param>
    public float GetDemandScore(VirtualItem item) {
        float score = 0;
        // Avg gain per item
        int itemsQty = item.items.Count;
        foreach (ProductCount pc in item.items) {
            // A need registered under a base type also counts for derived item types.
            int needed = _productNeeds.Sum(pair => pair.Key.IsAssignableFrom(pc.type) ? pair.Value : 0);
            int given = pc.count;
            float amountGained = 0;
            if (needed > 0) {
                amountGained = CalculateNeedCoverage(pc.type, needed, given);
            } else if (typeof(StorageProduct).IsAssignableFrom(pc.type)) {
                // We don't need coins, no gain, more coins = lower score
                amountGained = CalculateNoDemandPenalty(given) / itemsQty;
            }
            score += amountGained;
        }
        // Throws nothing, but returns NaN when the item has no entries.
        return score / itemsQty;
    }

    /// <summary>
    /// Calculates how much the given item affects the user need for it.
    /// </summary>
    /// <returns>Coverage by demand number. Between 0 and 1.</returns>
    /// <param name="type">Class type.</param>
    /// <param name="amountNeeded">Amount of the given type needed.</param>
    /// <param name="amountGiven">Amount given by the item.</param>
    protected float CalculateNeedCoverage(System.Type type, int amountNeeded, int amountGiven) {
        if (amountNeeded == 0) {
            return 0;
        }
        // For example 50 given against 200 needed gives 0.25.
        float coverage = amountGiven * 1.0f / amountNeeded;
        if (typeof(SpecialProduct).IsAssignableFrom(type)) {
            // Infinite value, don't clamp
            return Mathf.Max(coverage, 0);
        }
        // Finite value, we should not buy more than we need
        return Mathf.Clamp(coverage, 0, 1);
    }

    private float CalculateNoDemandPenalty(int amountGiven) {
        // Gives 0 when amountGiven is 1 and negative infinity when it is 0.
        return -Mathf.Log10(amountGiven);
    }
}
