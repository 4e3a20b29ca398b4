/*
 * Sums the gems that could be spent now: rushing all queued production, finishing train orders'
 * missing products at their gem value, rushing the fisherman's queue, and the costliest discounted
 * promo stand item. An ongoing competition triples either the train part or the production rush
 * part, depending on its action. The total goes to the callback once, as Gems.
 */
using System;
using System.Linq;

public class GemsDemandAnalyzer : DemandAnalyzer {
    public void Calculate(Action<System.Type, int> callback) {
        // Cost for instant production.
        int rushCost = GameController.buildings.OfType<QueuedProductionBuilding>().Sum(b => Utils.GetRushPrice(b.productionController.productionTimeForWholeQueue));

        // Cost of instant trainstation screw handling
        int screwDemand = 0;
        if (GameController.trainStation.IsRepaired()) {
            screwDemand = GameController.trainStation.train.orders.Sum(o => o.products.Sum(pc => (int) (pc.product.GetGemsValue() * pc.MissingCount())));
        }

        TimedEvent currentCompetition;
        if (GameController.eventsBoard.IsUnlocked()) {
            currentCompetition = GameController.eventsBoard.eventController.currentEvent;
            if (currentCompetition != null && currentCompetition.isOngoing && currentCompetition is Competition) {
                // A train cargo competition triples only the screw demand, and any other
                // competition triples the rush cost. The fisherman rush is added after this, so it
                // is never tripled.
                if ((currentCompetition as Competition).action == GameEvent.Type.TRAIN_CARGO_COMPLETED) {
                    screwDemand *= 3;
                } else {
                    rushCost *= 3;
                }
            }
        }

        // Cost of instant fish production
        Fisherman fisherman;
        if (GameController.fishingEventsBoard.IsUnlocked()) {
            fisherman = GameController.buildings.First(b => b is Fisherman) as Fisherman;
            // The fisherman's rush price counts four times, and First throws if no Fisherman
            // building exists.
            rushCost += Utils.GetRushPrice(fisherman.productionController.productionTimeForWholeQueue) * 4;
        }

        int promostandDemand = 0;
        if (GameController.promoGuyStand.IsUnlocked()) {
            TimedEvent currentEvent = GameController.promoGuyStand.eventController.currentEvent;
            if (currentEvent != null && currentEvent.isOngoing) {
                PromoGuyEvent pgEv = (PromoGuyEvent) currentEvent;
                // Only the single most expensive discounted item counts, not the sum of all the
                // items.
                promostandDemand = pgEv.items.Max(t => pgEv.GetDiscountedPrice(t).count);
            }
        }

        callback(typeof(Gems), rushCost + screwDemand + promostandDemand);
    }
}
