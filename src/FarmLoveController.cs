using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the farm's love: the hearts of all farm animals together. The love indicator shows it,
/// and the daily love reward comes every DAILY_REWARD_HOURS hours.
/// </summary>
public class FarmLoveController : MonoBehaviour, SerializableObject
{
	private const int DAILY_REWARD_HOURS = 24;

	private int _love;
	private DateTime _lastDailyReward;

	/// <summary>
	/// The hearts of all farm animals.
	/// </summary>
	public int love
	{
		get { return _love; }
	}

	/// <summary>
	/// Whole hours until the next daily love reward, 0 when it is due.
	/// </summary>
	public int hoursToDailyReward
	{
		get
		{
			double hours = DAILY_REWARD_HOURS - (Utils.CurrentTimeUtc() - _lastDailyReward).TotalHours;
			return Mathf.Max(0, Mathf.CeilToInt((float)hours));
		}
	}

	void OnEnable()
	{
		Events.Register(OnLoveChanged, GameEvent.Type.LOVE_COLLECTED, GameEvent.Type.ANIMAL_ADDED);
	}

	void OnDisable()
	{
		Events.Unregister(OnLoveChanged, GameEvent.Type.LOVE_COLLECTED, GameEvent.Type.ANIMAL_ADDED);
	}

	private void OnLoveChanged(GameEvent ev)
	{
		RefreshLove();
	}

	/// <summary>
	/// Sums the hearts of the farm animals again.
	/// </summary>
	public void RefreshLove()
	{
		_love = GameController.animals.Sum(a => a.love);
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_lastDailyReward.Ticks);
	}

	public void ReadState(StateReader reader)
	{
		_lastDailyReward = new DateTime(reader.Read<long>());
		RefreshLove();
	}
}
