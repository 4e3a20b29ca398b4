using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's achievements. Counters are named with dotted groups ("Fishing.Fish.Carp"); a
/// counter that reaches its target of ACHIEVEMENT_TARGET_STEP (and every further step) gives
/// ACHIEVEMENT_REWARD_GEMS gems. The counters are saved with the game.
/// </summary>
public class Achievements : SerializableObject
{
	private const long ACHIEVEMENT_TARGET_STEP = 100;
	private const int ACHIEVEMENT_REWARD_GEMS = 5;

	private static Achievements _instance;

	private readonly Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();

	private Achievements()
	{
		GameSerializer.RegisterController(this);
	}

	public static Achievements instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Achievements();
			}
			return _instance;
		}
	}

	private Achievement Get(string id)
	{
		Achievement achievement;
		if (!_achievements.TryGetValue(id, out achievement))
		{
			achievement = new Achievement(id, ACHIEVEMENT_TARGET_STEP, new Reward().SetGems(ACHIEVEMENT_REWARD_GEMS));
			_achievements[id] = achievement;
		}
		return achievement;
	}

	/// <summary>
	/// Sets the counter to the value; reaching the target gives the reward and tells the player.
	/// </summary>
	public void UpdateProgress(string id, int value)
	{
		Achievement achievement = Get(id);
		achievement.progress = value;
		if (achievement.isCompleted && !achievement.rewarded)
		{
			achievement.rewarded = true;
			achievement.reward.Collect();
			Events.Trigger(GameEvent.Type.ACHIEVEMENT_REWARDED, achievement);
			if (UIController.instance != null)
			{
				UIController.instance.ShowAchievementUnlockedPanel(achievement);
			}
		}
	}

	/// <summary>
	/// The sum of the counters in the group (the counters named "group" or "group.*").
	/// </summary>
	public long GetSumaryCounterForGroup(string group)
	{
		return _achievements.Values.Where(a => a.id == group || a.id.StartsWith(group + ".")).Sum(a => a.progress);
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_achievements.Count);
		foreach (Achievement a in _achievements.Values)
		{
			writer.Write(a.id);
			writer.Write(a.progress);
			writer.Write(a.rewarded);
		}
	}

	public void ReadState(StateReader reader)
	{
		_achievements.Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			Achievement a = Get(reader.Read<string>());
			a.progress = reader.Read<long>();
			a.rewarded = reader.Read<bool>();
		}
	}
}
