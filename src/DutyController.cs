using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The farm's game days and their duties. A new game day starts with each new calendar day the
/// game is played: the day number grows, new duties are made (DutyGenerator) and
/// onDaylightStarted is raised. Actions of the game count for the duties (onDutyUpdated); the
/// rewards of completed duties are collected together (onRewardCollected).
/// </summary>
public class DutyController : LazyMonoBehaviour, SerializableObject
{
	private const float DAY_CHECK_INTERVAL = 60f;

	public event Action onDaylightStarted = delegate { };
	public event Action<Duty> onDutyUpdated = delegate { };
	public event Action onRewardCollected = delegate { };

	private int _gameDayNumber;
	private DateTime _dayDate = DateTime.MinValue;
	private List<Duty> _duties = new List<Duty>();
	private GameEvent.Type[] _listened = new GameEvent.Type[0];

	public int gameDayNumber
	{
		get { return _gameDayNumber; }
	}

	public List<Duty> duties
	{
		get { return _duties; }
	}

	protected override void Awake()
	{
		GameSerializer.RegisterController(this);
		base.Awake();
	}

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
		Listen();
		InvokeRepeating(CheckNewDay, 0f, DAY_CHECK_INTERVAL);
	}

	protected override void OnResetState()
	{
		base.OnResetState();
		CancelInvoke(CheckNewDay);
		Events.Unregister(OnAction, _listened);
		_listened = new GameEvent.Type[0];
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Events.Unregister(OnAction, _listened);
	}

	private void CheckNewDay()
	{
		DateTime today = Utils.CurrentTime().Date;
		if (today > _dayDate)
		{
			_dayDate = today;
			_gameDayNumber++;
			_duties = DutyGenerator.Generate();
			Listen();
			onDaylightStarted();
		}
	}

	private void Listen()
	{
		Events.Unregister(OnAction, _listened);
		_listened = _duties.Select(d => d.action).Distinct().ToArray();
		Events.Register(OnAction, _listened);
	}

	private void OnAction(GameEvent ev)
	{
		foreach (Duty duty in _duties.Where(d => d.action == ev.type))
		{
			if (duty.Progress())
			{
				onDutyUpdated(duty);
			}
		}
	}

	/// <summary>
	/// True when a completed duty's reward waits.
	/// </summary>
	public bool HasReward()
	{
		return _duties.Any(d => d.HasReward());
	}

	/// <summary>
	/// Collects the rewards of the completed duties.
	/// </summary>
	public void CollectRewards()
	{
		if (_duties.Count(d => d.CollectReward()) > 0)
		{
			onRewardCollected();
		}
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_gameDayNumber);
		writer.Write(_dayDate.Ticks);
		writer.Write(_duties.Count);
		_duties.ForEach(d => d.WriteState(writer));
	}

	public void ReadState(StateReader reader)
	{
		_gameDayNumber = reader.Read<int>();
		_dayDate = new DateTime(reader.Read<long>());
		int count = reader.Read<int>();
		_duties = new List<Duty>();
		for (int i = 0; i < count; i++)
		{
			Duty duty = (Duty)Activator.CreateInstance(typeof(Duty), true);
			duty.ReadState(reader);
			_duties.Add(duty);
		}
	}
}
