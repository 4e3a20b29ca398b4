using UnityEngine;

/// <summary>
/// Counts the farm's experience and raises the farm level when enough is gathered. Reaching
/// level n+1 from level n takes GetExperienceForLevel(n) experience; the "General" parameter
/// LEVEL_EXPERIENCE_&lt;n&gt; sets it when present.
/// </summary>
public class FarmLevelController : MonoBehaviour, SerializableObject
{
	private const int BASE_LEVEL_EXPERIENCE = 10;

	private int _experience;
	private int _totalExperience;

	/// <summary>
	/// Experience gathered in the current level.
	/// </summary>
	public int experience
	{
		get { return _experience; }
	}

	/// <summary>
	/// Experience the current level takes to complete.
	/// </summary>
	public int experienceForNextLevel
	{
		get { return GetExperienceForLevel(GameController.farmLevel); }
	}

	/// <summary>
	/// All experience gathered on the farm.
	/// </summary>
	public int totalExperience
	{
		get { return _totalExperience; }
	}

	/// <summary>
	/// Experience needed to go from the level to the next one.
	/// </summary>
	public static int GetExperienceForLevel(int level)
	{
		string key = "LEVEL_EXPERIENCE_" + level;
		if (GameController.parameters != null && GameController.parameters.HasParam("General", key, Params.VALUE))
		{
			return Params.GetGeneralGameParam<int>(key);
		}
		// Grows a little faster than linearly: 10, 20, 40, 60, 90, 120, 160...
		int l = Mathf.Max(level, 0);
		return BASE_LEVEL_EXPERIENCE * Mathf.Max(1, (l * l + 3 * l) / 4);
	}

	/// <summary>
	/// The level a farm with the total experience has.
	/// </summary>
	public int ExperienceToLevel(int total)
	{
		int level = 1;
		int needed = GetExperienceForLevel(level);
		while (total >= needed)
		{
			total -= needed;
			level++;
			needed = GetExperienceForLevel(level);
		}
		return level;
	}

	/// <summary>
	/// Adds experience, levelling up as many times as it covers.
	/// </summary>
	public void AddExperience(int amount)
	{
		_experience += amount;
		_totalExperience += amount;
		Events.Trigger(GameEvent.Type.EXP_COLLECTED, amount);

		int needed = experienceForNextLevel;
		while (_experience >= needed)
		{
			_experience -= needed;
			GameController.farmLevel++;
			Events.Trigger(GameEvent.Type.FARM_LEVEL, GameController.farmLevel);
			needed = experienceForNextLevel;
		}
	}

	/// <summary>
	/// The demo farm starts at the level with the experience of all levels below it.
	/// </summary>
	public void OnDemoStarted(int level)
	{
		_experience = 0;
		_totalExperience = 0;
		for (int l = 1; l < level; l++)
		{
			_totalExperience += GetExperienceForLevel(l);
		}
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_experience);
		writer.Write(_totalExperience);
	}

	public void ReadState(StateReader reader)
	{
		_experience = reader.Read<int>();
		_totalExperience = reader.Read<int>();
	}
}
