/*
 * Once the bridge is repaired, reports the missing price of areas for sale to the callback, one
 * call per area reported.
 */
using System;
using System.Linq;

public class AreasForSaleAnalyzer : DemandAnalyzer {
    public void Calculate(Action<System.Type, int> callback) {
        if (GameController.bridge.IsRepaired()) {
            System.Type areaForSaleType = typeof(AreaForSale);
            var areasForSale = GameController.obstacles.Values.Where(o => o.obstacleType == areaForSaleType).ToList();
            int destroyedAreas = areasForSale.Count(a => a.isDestroyed);
            // The loop ends once as many unbought areas have been reported as there are bought
            // ones. For example, 5 areas with 2 bought report the prices of the first 2 unbought
            // areas, and with none bought nothing is reported.
            for (int i = 0, j = 0; i < areasForSale.Count && j < destroyedAreas; i++) {
                if (areasForSale[i].isDestroyed) {
                    // Already bought areas are not requested anymore
                    continue;
                }
                ProductCount price = areasForSale[i].instance.GetPrice();
                callback(price.type, price.MissingCount());
                j++;
            }
        }
    }
}
