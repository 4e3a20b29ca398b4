/// <summary>
/// Defines methods for the object that oversees all the events that happen in the game.
/// </summary>
public interface EventControllerStrategy : BackendObserver
{
	/// <summary>
	/// Inherits the backend callbacks, so implementers must handle both sets of events.
	/// </summary>
	void OnEventStarted(TimedEvent ev);

	void OnEventStillActive(TimedEvent ev);

	void OnEventExpired(TimedEvent ev);

	void OnFinish();
}
