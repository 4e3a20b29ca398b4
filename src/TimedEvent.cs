using System;

/// <summary>
/// Something that lasts from a start time to an end time: an offer, a sale, a competition. It
/// remembers whether the player has seen it. Subclasses write their own fields after the base.
/// </summary>
public abstract class TimedEvent : SerializableObject
{
	protected string _name;
	protected DateTime _startTime;
	protected DateTime _endTime;
	private bool _shown;

	protected TimedEvent(string name)
	{
		_name = name;
	}

	public abstract string GetTitle();

	public abstract string GetDescription();

	/// <summary>
	/// True when the other event is the same event (for example fetched again).
	/// </summary>
	public virtual bool Matches(TimedEvent other)
	{
		return other != null && other.GetType() == GetType() && other._startTime == _startTime;
	}

	public DateTime startTime
	{
		get { return _startTime; }
		set { _startTime = value; }
	}

	public DateTime endDate
	{
		get { return _endTime; }
	}

	/// <summary>
	/// Whether the player has seen the event.
	/// </summary>
	public bool shown
	{
		get { return _shown; }
		set { _shown = value; }
	}

	public bool started
	{
		get { return Utils.CurrentTime() >= _startTime; }
	}

	public bool expired
	{
		get { return Utils.CurrentTime() >= _endTime; }
	}

	public bool isOngoing
	{
		get { return started && !expired; }
	}

	/// <summary>
	/// Time until the event ends (zero once ended).
	/// </summary>
	public TimeSpan timeLeft
	{
		get
		{
			TimeSpan left = _endTime - Utils.CurrentTime();
			return left > TimeSpan.Zero ? left : TimeSpan.Zero;
		}
	}

	/// <summary>
	/// Time until the event starts (zero once started).
	/// </summary>
	public TimeSpan timeToStart
	{
		get
		{
			TimeSpan left = _startTime - Utils.CurrentTime();
			return left > TimeSpan.Zero ? left : TimeSpan.Zero;
		}
	}

	/// <summary>
	/// Ends the event now.
	/// </summary>
	public void End()
	{
		_endTime = Utils.CurrentTime();
	}

	public virtual void WriteState(ES2Writer writer)
	{
		writer.Write(_name ?? string.Empty);
		writer.Write(_startTime.Ticks);
		writer.Write(_endTime.Ticks);
		writer.Write(_shown);
	}

	public virtual void ReadState(StateReader reader)
	{
		_name = reader.Read<string>();
		_startTime = new DateTime(reader.Read<long>());
		_endTime = new DateTime(reader.Read<long>());
		_shown = reader.Read<bool>();
	}
}
