/*
 * Reports the prices of up to four obstacle types that are not destroyed, leaving out land deed
 * prices. It reports them only when the map has no free space for an area three sectors wide. Each
 * type keeps the first price found for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstaclesAnalyzer : DemandAnalyzer {
    public void Calculate(Action<System.Type, int> callback) {
        var needed = new Dictionary<System.Type, ProductCount>();
        foreach (ObstacleState obstacle in GameController.obstacles.Values) {
            if (!obstacle.isDestroyed && !needed.ContainsKey(obstacle.obstacleType)) {
                ProductCount price = obstacle.instance.GetPrice();
                if (!(price.product is LandDeed)) {
                    // Land deed for building will be covered by build token which is a special product
                    // and will be unlimited.
                    needed[obstacle.obstacleType] = price;
                }
            }
            // Scanning stops once four distinct types are collected.
            if (needed.Count == 4) {
                break;
            }
        }

        Map map = GameController.map;
        var mapArea = new Bounds(map.transform.position, Vector3.one * Map.SECTOR_SIZE * 3);
        int displacement = (int) map.PlayableBounds.size.x / 2;
        Vector3 farSpot;
        // The space search runs only when some price was collected. Demand is reported when no
        // spot is found, and the search is displaced by half the playable width.
        if (needed.Count > 0 && !GameController.map.FindSpaceForBounds(mapArea, out farSpot, displacement)) {
            Utils.ForEach(needed.Values, pc => {
                callback(pc.type, pc.count);
            });
        }

    }
}
