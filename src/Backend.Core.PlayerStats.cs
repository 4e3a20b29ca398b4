/*
 * Serializable long counters of a player's orders, quests, chests, coins, gems and fish.
 */
using System;

[Serializable]
public class PlayerStats {
	public long truckOrders;
	public long trainOrders;
	public long tractorOrders;
	public long quests;
	public long chests;
	public long love;
	public long totalCoins;
	public long totalGems;
	public long day;
	public long fishCaught;
}
