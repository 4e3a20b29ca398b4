/*
 * Animal building that houses only chickens, feeds them ChickenFeed, produces Egg and offers one
 * collectible card for each of its three levels.
 */
using System;
using System.Collections.Generic;

public class Henhouse : AnimalBuilding {
	public Henhouse() {
	}

	public override Type GetAnimalType() {
		return typeof(Chicken);
	}

	public override Type GetProductType() {
		return typeof(Egg);
	}

	public override Type GetFeedType() {
		return typeof(ChickenFeed);
	}

	public override List<BuildingCollectible> GetCollectibleCards() {
		List<BuildingCollectible> list = new List<BuildingCollectible>();
		list.Add(new HenhouseLevel1Card());
		list.Add(new HenhouseLevel2Card());
		list.Add(new HenhouseLevel3Card());
		return list;
	}
}
