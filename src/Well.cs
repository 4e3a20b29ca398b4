/*
 * Describes the farm well as a building that cannot be moved, offers three collectible cards for
 * levels 1 to 3, and opens the generic building info panel.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The farm well, upgraded with its building cards.
/// </summary>
public class Well : Building
{
	public override List<BuildingCollectible> GetCollectibleCards()
	{
		// A new list is built on each call, with the cards in level order from 1 to 3.
		List<BuildingCollectible> list = new List<BuildingCollectible>();
		list.Add(new WellLevel1Card());
		list.Add(new WellLevel2Card());
		list.Add(new WellLevel3Card());
		return list;
	}

	public override Type GetPanelType()
	{
		return typeof(BuildingInfoPanel);
	}

	public override bool IsMovable()
	{
		return false;
	}
}
