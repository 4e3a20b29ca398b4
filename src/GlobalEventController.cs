using System;
using UnityEngine;

/// <summary>
/// Runs the global events shown on an events board: competitions and global bonuses fetched from
/// the backend. While an event runs, a strategy made for it (CreateControllerStrategy) follows the
/// game's events; the player is told when a new event starts.
/// </summary>
public class GlobalEventController : TimedEventController, SerializableObject
{
	/// <summary>
	/// Events are fetched again after an hour.
	/// </summary>
	private const int CACHE_TIME = 3600;

	protected bool _initialized;
	private EventControllerStrategy _strategy;

	protected override void Awake()
	{
		GameSerializer.RegisterController(GetType().Name, this);
		base.Awake();
	}

	public override void Initialize(Action callback)
	{
		if (_initialized)
		{
			callback();
			return;
		}
		_initialized = true;
		base.Initialize(callback);
	}

	protected override int GetCacheTime()
	{
		return CACHE_TIME;
	}

	protected override void FindNextEvent(Action<TimedEvent> callback)
	{
		Backend.instance.GetCurrentEvent(info =>
		{
			if (info == null)
			{
				callback(null);
			}
			else if (info.eventType == typeof(GlobalBonus).Name)
			{
				callback(new GlobalBonus(info));
			}
			else
			{
				callback(new Competition(info));
			}
		});
	}

	/// <summary>
	/// The strategy that follows the running event: competitions count score, bonuses need none.
	/// </summary>
	protected virtual EventControllerStrategy CreateControllerStrategy(TimedEvent e)
	{
		return e is Competition ? new GlobalEventStrategy() : null;
	}

	protected override TimedEvent Deserialize(StateReader reader, Type type)
	{
		if (type == typeof(GlobalBonus))
		{
			return new GlobalBonus(reader);
		}
		return new Competition(reader);
	}

	/// <summary>
	/// The board that shows this controller's events.
	/// </summary>
	public virtual EventsBoard GetEventsBoard()
	{
		return GameController.eventsBoard;
	}

	/// <summary>
	/// When the next event is expected: the end of the current one, or now.
	/// </summary>
	public virtual DateTime nextEventStartTime
	{
		get { return currentEvent != null ? currentEvent.endDate : Utils.CurrentTime(); }
	}

	/// <summary>
	/// Time until the next event starts.
	/// </summary>
	public TimeSpan timeToNextEvent
	{
		get
		{
			TimeSpan span = nextEventStartTime - Utils.CurrentTime();
			return span > TimeSpan.Zero ? span : TimeSpan.Zero;
		}
	}

	/// <summary>
	/// The next date (from today on, at midnight) that falls on the day of the week.
	/// </summary>
	protected DateTime GetNextEventDate(DayOfWeek day)
	{
		DateTime date = Utils.CurrentTime().Date;
		int days = ((int)day - (int)date.DayOfWeek + 7) % 7;
		return date.AddDays(days);
	}

	/// <summary>
	/// Loads the icon of the event: "sprites/events/&lt;event type&gt;".
	/// </summary>
	public void GetSpriteForEvent(TimedEvent ev, Action<Sprite> callback)
	{
		UIController.GetSprite("sprites/events/" + ev.GetType().Name, callback);
	}

	protected override void OnEventStarted(TimedEvent ev)
	{
		StartStrategy(ev);
		if (_strategy != null)
		{
			_strategy.OnEventStarted(ev);
		}
		UIController.instance.ShowGlobalEventStartedPanel(this);
	}

	protected override void OnEventStillActive(TimedEvent ev)
	{
		StartStrategy(ev);
		if (_strategy != null)
		{
			_strategy.OnEventStillActive(ev);
		}
	}

	protected override void OnEventExpired(TimedEvent ev)
	{
		if (_strategy != null)
		{
			_strategy.OnEventExpired(ev);
			_strategy.OnFinish();
			BackendManager.instance.UnregisterCallbacks(_strategy);
			_strategy = null;
		}
	}

	private void StartStrategy(TimedEvent ev)
	{
		if (_strategy == null)
		{
			_strategy = CreateControllerStrategy(ev);
			if (_strategy != null)
			{
				BackendManager.instance.RegisterCallbacks(_strategy);
			}
		}
	}

	protected override void OnResetState()
	{
		if (_strategy != null)
		{
			_strategy.OnFinish();
			if (BackendManager.instance != null)
			{
				BackendManager.instance.UnregisterCallbacks(_strategy);
			}
			_strategy = null;
		}
		base.OnResetState();
	}
}
