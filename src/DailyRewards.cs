using System;
using UnityEngine;

/// <summary>
/// The reward for playing on a new day: the first time the farm is loaded on a calendar day the
/// player gets DAILY_REWARD_COINS_PER_LEVEL coins for each farm level. The last rewarded day is
/// kept in the player preferences ("dailyRewardsLastPlayDate").
/// </summary>
public class DailyRewards : LazyMonoBehaviour
{
	private const string LAST_PLAY_DATE = "dailyRewardsLastPlayDate";
	private const int DAILY_REWARD_COINS_PER_LEVEL = 10;

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
		if (GameController.playerManager.IsCurrentPlayerMe() && GameController.farmLevel > 0)
		{
			GiveIfNewDay();
		}
	}

	private void GiveIfNewDay()
	{
		string today = Utils.CurrentTime().ToString("yyyy-MM-dd");
		if (PlayerPrefs.GetString(LAST_PLAY_DATE) == today)
		{
			return;
		}
		PlayerPrefs.SetString(LAST_PLAY_DATE, today);
		PlayerPrefs.Save();
		new Reward().SetCoins(DAILY_REWARD_COINS_PER_LEVEL * GameController.farmLevel).Collect();
	}
}
