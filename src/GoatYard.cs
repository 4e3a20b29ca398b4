/*
 * Animal building that houses only goats, feeds them GoatFeed, produces GoatMilk and offers one
 * collectible card for each of its three levels.
 */
using System;
using System.Collections.Generic;

public class GoatYard : AnimalBuilding {
	public GoatYard() {
	}

	public override Type GetAnimalType() {
		return typeof(Goat);
	}

	public override Type GetProductType() {
		return typeof(GoatMilk);
	}

	public override Type GetFeedType() {
		return typeof(GoatFeed);
	}

	public override List<BuildingCollectible> GetCollectibleCards() {
		List<BuildingCollectible> list = new List<BuildingCollectible>();
		list.Add(new GoatYardLevel1Card());
		list.Add(new GoatYardLevel2Card());
		list.Add(new GoatYardLevel3Card());
		return list;
	}
}
