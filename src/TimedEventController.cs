using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Looks after one timed event at a time: it fetches the next event (FindNextEvent, at most once
/// per GetCacheTime seconds), tells the subclass when it starts, is still running after a load,
/// or expires, then looks for the next one. The current event is saved with the game.
/// </summary>
public abstract class TimedEventController : LazyMonoBehaviour, SerializableObject
{
	private const float CHECK_INTERVAL = 1f;

	private TimedEvent _currentEvent;
	private bool _eventStartNotified;
	private DateTime _lastFetchTime = DateTime.MinValue;
	private DateTime _lastEndTime = DateTime.MinValue;
	private Coroutine _monitor;
	private bool _fetching;

	/// <summary>
	/// Seconds a fetched event is kept before asking for the next one again.
	/// </summary>
	protected abstract int GetCacheTime();

	/// <summary>
	/// Fetches the next event; the callback gets null when there is none.
	/// </summary>
	protected abstract void FindNextEvent(Action<TimedEvent> callback);

	protected abstract void OnEventStarted(TimedEvent ev);

	protected abstract void OnEventStillActive(TimedEvent ev);

	protected abstract void OnEventExpired(TimedEvent ev);

	/// <summary>
	/// Creates a saved event of the type from the reader.
	/// </summary>
	protected abstract TimedEvent Deserialize(StateReader reader, Type type);

	public TimedEvent currentEvent
	{
		get { return _currentEvent; }
	}

	/// <summary>
	/// True while there is an event that has not expired.
	/// </summary>
	public bool isEventActive
	{
		get { return _currentEvent != null && !_currentEvent.expired; }
	}

	/// <summary>
	/// When the last event ended.
	/// </summary>
	protected virtual DateTime _lastEventEndTime
	{
		get { return _lastEndTime; }
	}

	/// <summary>
	/// Handles the saved event and, when due, fetches the next one; then calls back.
	/// </summary>
	public virtual void Initialize(Action callback)
	{
		if (_currentEvent != null && !_currentEvent.expired)
		{
			if (_currentEvent.started)
			{
				_eventStartNotified = true;
				OnEventStillActive(_currentEvent);
			}
			StartMonitor();
			callback();
			return;
		}
		Refresh(callback);
	}

	/// <summary>
	/// Ends an expired event and fetches the next one when the cache time is over.
	/// </summary>
	protected void Refresh()
	{
		Refresh(null);
	}

	private void Refresh(Action callback)
	{
		CheckExpired();
		bool due = (Utils.CurrentTime() - _lastFetchTime).TotalSeconds >= GetCacheTime();
		if (_currentEvent != null || _fetching || !due)
		{
			StartMonitor();
			if (callback != null)
			{
				callback();
			}
			return;
		}

		_fetching = true;
		FindNextEvent(ev =>
		{
			_fetching = false;
			_lastFetchTime = Utils.CurrentTime();
			if (ev != null && !ev.expired)
			{
				_currentEvent = ev;
				_eventStartNotified = false;
			}
			StartMonitor();
			if (callback != null)
			{
				callback();
			}
		});
	}

	private void StartMonitor()
	{
		if (_monitor == null && isActiveAndEnabled)
		{
			_monitor = StartCoroutine(Monitor());
		}
	}

	private IEnumerator Monitor()
	{
		while (_currentEvent != null)
		{
			if (!_eventStartNotified && _currentEvent.started && !_currentEvent.expired)
			{
				_eventStartNotified = true;
				OnEventStarted(_currentEvent);
			}
			if (CheckExpired())
			{
				break;
			}
			yield return new WaitForSecondsRealtime(CHECK_INTERVAL);
		}
		// With no event running, the next one is looked for after the interval.
		yield return new WaitForSecondsRealtime(CHECK_INTERVAL);
		_monitor = null;
		Refresh();
	}

	private bool CheckExpired()
	{
		if (_currentEvent != null && _currentEvent.expired)
		{
			TimedEvent ended = _currentEvent;
			_currentEvent = null;
			_lastEndTime = ended.endDate;
			OnEventExpired(ended);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The panel that announced the current event was closed: the event counts as seen.
	/// </summary>
	protected void OnPanelNotificationClosed(Panel panel)
	{
		if (_currentEvent != null)
		{
			_currentEvent.shown = true;
			OnEventStillActive(_currentEvent);
		}
	}

	protected override void OnResetState()
	{
		base.OnResetState();
		if (_monitor != null)
		{
			StopCoroutine(_monitor);
			_monitor = null;
		}
		_currentEvent = null;
		_eventStartNotified = false;
		_lastFetchTime = DateTime.MinValue;
		_lastEndTime = DateTime.MinValue;
	}

	public virtual void WriteState(ES2Writer writer)
	{
		writer.Write(_lastFetchTime.Ticks);
		writer.Write(_lastEndTime.Ticks);
		writer.Write(_currentEvent != null);
		if (_currentEvent != null)
		{
			writer.Write(_currentEvent.GetType().Name);
			_currentEvent.WriteState(writer);
		}
	}

	public virtual void ReadState(StateReader reader)
	{
		_lastFetchTime = new DateTime(reader.Read<long>());
		_lastEndTime = new DateTime(reader.Read<long>());
		_currentEvent = null;
		_eventStartNotified = false;
		if (reader.Read<bool>())
		{
			Type type = Type.GetType(reader.Read<string>());
			_currentEvent = Deserialize(reader, type);
		}
	}
}
