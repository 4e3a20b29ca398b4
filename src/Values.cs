/// <summary>
/// Fixed values of the game.
/// </summary>
public static class Values
{
	public const int ANIMAL_NAME_CHARACTER_LIMIT = 12;

	/// <summary>
	/// Events of another device playing older than this many seconds are ignored.
	/// </summary>
	public const int MAX_KICK_EVENT_DELAY = 60;

	/// <summary>
	/// Seconds before an offer panel opens after its offer starts.
	/// </summary>
	public const float SHOW_PANEL_ON_START_DELAY = 3f;

	/// <summary>
	/// Distance within which a toy's sound is heard.
	/// </summary>
	public const float TOY_SOUND_RANGE = 15f;

	/// <summary>
	/// Seconds between two toast messages.
	/// </summary>
	public static readonly System.TimeSpan UI_DELAY_BETWEEN_TOAST_MESSAGES = System.TimeSpan.FromSeconds(1.5);

	/// <summary>
	/// Amounts of collected love at which the player is asked to rate the game.
	/// </summary>
	public const int ASK_FOR_RATING_LOVE_AMOUNT = 100;
	public const int ASK_FOR_RATING_LOVE_AMOUNT_2 = 500;
	public const int ASK_FOR_RATING_LOVE_AMOUNT_3 = 1000;
	public const int ASK_FOR_RATING_LOVE_AMOUNT_4 = 5000;
	public const int ASK_FOR_RATING_LOVE_AMOUNT_5 = 10000;
}
