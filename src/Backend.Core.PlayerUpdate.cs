/// <summary>
/// Bundles a player and that player's stats in one serializable payload.
/// </summary>
[System.Serializable]
public class PlayerUpdate {
	public Player player;
	public PlayerStats stats;
}
