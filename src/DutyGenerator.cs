using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes the duties of a game day from the actions the farm can do at its level; harder at higher
/// levels (GameController.GenerateDifficultyLevel).
/// </summary>
public static class DutyGenerator
{
	public const int DUTIES_PER_DAY = 3;

	private static readonly GameEvent.Type[] ACTIONS = {
		GameEvent.Type.PRODUCTION_RESULT_COLLECTED,
		GameEvent.Type.ANIMAL_FEED,
		GameEvent.Type.TRUCK_ORDER_COMPLETED,
		GameEvent.Type.FISH_CAUGHT,
		GameEvent.Type.POO_COLLECTED,
		GameEvent.Type.LOVE_COLLECTED
	};

	/// <summary>
	/// The duties of one game day, each for a different action.
	/// </summary>
	public static List<Duty> Generate()
	{
		return ACTIONS.OrderBy(a => Random.value).Take(DUTIES_PER_DAY).Select(action =>
		{
			int difficulty = Mathf.Max(1, GameController.GenerateDifficultyLevel());
			int target = 2 + difficulty;
			Reward reward = new Reward().SetCoins(target * 10).SetExperience(target * 2);
			return new Duty(action, target, reward);
		}).ToList();
	}

	/// <summary>
	/// Logs the duties of a generated day (console command).
	/// </summary>
	public static void Test()
	{
		foreach (Duty duty in Generate())
		{
			Debug.Log(duty);
		}
	}
}
