/*
 * For each unlocked storage more than half full, reports the upgrade ingredients it still lacks,
 * weighted 1.0 above 85% fill and 0.5 otherwise.
 */
using System;
using System.Linq;

public class StorageUpgradeAnalyzer : DemandAnalyzer
{
    public void Calculate(Action<Type, int> callback)
    {
        var storages = GameController.buildings.OfType<StorageBuilding>();
        foreach (var storage in storages) {
            if (storage.IsUnlocked() == false || storage.GetStorage().fill <= 0.5f) {
                continue;
            }
            var demand = storage.GetStorage().fill > 0.85f ? 1.0f : 0.5f;
            var ingredients = storage.GetUpgradeIngredients();
            ingredients.ForEach(i => {
                var missingCount = i.MissingCount();
                if (missingCount > 0) {
                    // The weighted count is truncated: 3 missing at 0.5 reports 1, and 1 missing
                    // reports 0.
                    callback(i.type, (int)(missingCount * demand));
                }
            });
        }
    }
}
