/// <summary>
/// Names of the load phase values that map objects check (see LazyMonoBehaviour.initPhase).
/// </summary>
public static class InitPhase
{
	/// <summary>
	/// No load phase open: the game is running.
	/// </summary>
	public const GameEvent.Type NONE = GameEvent.Type.NONE;
}
