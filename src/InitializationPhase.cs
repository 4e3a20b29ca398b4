/// <summary>
/// Names of the load phase values that production controllers check (see LazyMonoBehaviour.initPhase).
/// </summary>
public static class InitializationPhase
{
	/// <summary>
	/// No load phase open: the game is ready and running.
	/// </summary>
	public const GameEvent.Type READY = GameEvent.Type.NONE;
}
