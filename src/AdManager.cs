using System;
using UnityEngine;

/// <summary>
/// Rewarded video ads: how often they may be watched (ADS_PER_SESSION per session, one per
/// AD_TIME_DELAY_IN_HOURS per place, DAILY_LIMIT a day) and whether one is loaded. An ad network
/// reports loaded ads with OnRewardedAdLoaded; without one, no ad is ever available and the
/// callers' fallbacks run.
/// </summary>
public class AdManager
{
	public const int ADS_PER_SESSION = 3;
	public const float AD_TIME_DELAY_IN_HOURS = 1f;
	private const int DAILY_LIMIT = 10;

	private const string PREF_DAY = "adsDay";
	private const string PREF_COUNT = "adsWatchedToday";

	private static AdManager _instance;

	private bool _rewardedAdLoaded;
	private Action _onWatched;

	public static AdManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Time until an ad may be watched again at a place last used at the date.
	/// </summary>
	public static TimeSpan GetTimeToNextAd(DateTime lastAdDate)
	{
		TimeSpan left = lastAdDate.AddHours(AD_TIME_DELAY_IN_HOURS) - Utils.CurrentTime();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	public static bool IsRewardedAdAvailableForTime(DateTime lastAdDate)
	{
		return GetTimeToNextAd(lastAdDate) <= TimeSpan.Zero;
	}

	private int watchedToday
	{
		get
		{
			string today = Utils.CurrentTime().ToString("yyyyMMdd");
			return PlayerPrefs.GetString(PREF_DAY) == today ? PlayerPrefs.GetInt(PREF_COUNT) : 0;
		}
	}

	/// <summary>
	/// True when an ad is loaded and, unless ignored, the daily limit is not reached.
	/// </summary>
	public bool IsRewardedAdAvailable(bool ignoreDailyLimits = false)
	{
		return _rewardedAdLoaded && (ignoreDailyLimits || watchedToday < DAILY_LIMIT);
	}

	/// <summary>
	/// The ad network has an ad ready.
	/// </summary>
	public void OnRewardedAdLoaded()
	{
		_rewardedAdLoaded = true;
		Events.Trigger(GameEvent.Type.ADS_AVAILABLE);
	}

	/// <summary>
	/// Shows a rewarded ad for the place; success runs once it was watched to the end, failure when
	/// no ad could be shown.
	/// </summary>
	public void ShowRewardedAd(object place, Action success, Action failure)
	{
		if (!IsRewardedAdAvailable(true))
		{
			failure();
			return;
		}
		_rewardedAdLoaded = false;
		_onWatched = success;
		Debug.LogFormat("Showing rewarded ad for {0}", place);
	}

	/// <summary>
	/// The ad network tells that the shown ad was watched to the end.
	/// </summary>
	public void OnRewardedAdFinished()
	{
		int watched = watchedToday + 1;
		PlayerPrefs.SetString(PREF_DAY, Utils.CurrentTime().ToString("yyyyMMdd"));
		PlayerPrefs.SetInt(PREF_COUNT, watched);
		Action callback = _onWatched;
		_onWatched = null;
		if (callback != null)
		{
			callback();
		}
	}
}
