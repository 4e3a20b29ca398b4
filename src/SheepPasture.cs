/*
 * Animal building that houses only sheep, feeds them SheepFeed, produces Wool and offers one
 * collectible card for each of its three levels.
 */
using System;
using System.Collections.Generic;

public class SheepPasture : AnimalBuilding {
	public SheepPasture() {
	}

	public override Type GetAnimalType() {
		return typeof(Sheep);
	}

	public override Type GetFeedType() {
		return typeof(SheepFeed);
	}

	public override Type GetProductType() {
		return typeof(Wool);
	}

	public override List<BuildingCollectible> GetCollectibleCards() {
		List<BuildingCollectible> list = new List<BuildingCollectible>();
		list.Add(new SheepPastureLevel1Card());
		list.Add(new SheepPastureLevel2Card());
		list.Add(new SheepPastureLevel3Card());
		return list;
	}
}
