/*
 * Animal building that houses only cows, feeds them CowFeed, produces Milk and offers one
 * collectible card for each of its three levels.
 */
using System;
using System.Collections.Generic;

public class Cowshed : AnimalBuilding {
	public Cowshed() {
	}

	public override Type GetAnimalType() {
		return typeof(Cow);
	}

	public override Type GetProductType() {
		return typeof(Milk);
	}

	public override Type GetFeedType() {
		return typeof(CowFeed);
	}

	public override List<BuildingCollectible> GetCollectibleCards() {
		List<BuildingCollectible> list = new List<BuildingCollectible>();
		list.Add(new CowshedLevel1Card());
		list.Add(new CowshedLevel2Card());
		list.Add(new CowshedLevel3Card());
		return list;
	}
}
