/*
 * Constant identifiers for the tractor-jump and truck-delivery leaderboards.
 */
using UnityEngine;

public static class GPGConstants {

	public const string leaderboard_tractor_jump = "LEADERBOARD_TRACTOR_JUMP_ID";
	public const string leaderboard_truck_delivery = "LEADERBOARD_TRUCK_DELIVERY_ID";
}
