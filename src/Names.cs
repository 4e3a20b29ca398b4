/// <summary>
/// Names shown for the medal levels of the medal leaderboard (localization keys).
/// </summary>
public static class Names
{
	public const string LEVEL_1 = "UI.Medal.Bronze";
	public const string LEVEL_2 = "UI.Medal.Silver";
	public const string LEVEL_3 = "UI.Medal.Gold";
}
