/// <summary>
/// Indexes of the player avatar images.
/// </summary>
public enum ImageNames : short
{
	PLAYER_AVATAR_1 = 1,
	PLAYER_AVATAR_2,
	PLAYER_AVATAR_3,
	PLAYER_AVATAR_4,
	PLAYER_AVATAR_5,
	PLAYER_AVATAR_6
}
