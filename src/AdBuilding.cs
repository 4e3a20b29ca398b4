/*
 * Base for buildings that offer rewarded ads. It counts ads watched in a session, stamps the time
 * when the session limit is reached, and resets the count once the delay in hours has passed.
 * Subclasses redraw through RefreshVisualState, which runs on ad events, backend callbacks,
 * changes to adsEnabled and a timer set at load. When no ad can be shown, a set watchAdFallback
 * stands in, and it still counts as a watched ad.
 */
using System;
using UnityEngine;

public abstract class AdBuilding : Building, BackendObserver
{
	private int _adsWatchedInSession = 0;
	private DateTime _lastAdDate;

	public Action<Action, Action> watchAdFallback;

	private bool _adsEnabled = true;

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();

		Events.Register(OnAdEvent, GameEvent.Type.WATCH_MOVIE,
		   GameEvent.Type.SPIN_FORTUNE_WHEEL,
		   GameEvent.Type.ADS_AVAILABLE,
		   GameEvent.Type.AD_WATCHED
		);

		BackendManager.instance.RegisterCallbacks(this, true);

		var adsAvailable = IsAdAvailable();
		if (adsAvailable) {
			RefreshVisualState();
		}
		else {
			// When no ad is available yet, the redraw waits until the time to the next ad has
			// passed, with the TimeSpan converted to seconds.
			Invoke(RefreshVisualState, Convert.ToSingle(AdManager.GetTimeToNextAd(_lastAdDate).TotalSeconds));
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Events.Unregister(OnAdEvent,
			GameEvent.Type.WATCH_MOVIE,
			GameEvent.Type.SPIN_FORTUNE_WHEEL,
			GameEvent.Type.ADS_AVAILABLE,
			GameEvent.Type.AD_WATCHED
		);
		CancelInvoke(RefreshVisualState);
	}

	private void OnAdEvent(GameEvent e)
	{
		RefreshVisualState();
	}

	protected abstract void RefreshVisualState();

	public bool IsAdAvailable()
	{
		RefreshAdsCount();

		if (CanWatchAd()) return true;
		
		// A set fallback makes an ad count as available even when the session limit or the ad
		// provider would block it.
		return watchAdFallback != null;
	}

	private bool CanWatchAd()
	{
		return adsEnabled && IsUnlocked()
		    && _adsWatchedInSession < GetAdsPerSession()
		    && AdManager.instance.IsRewardedAdAvailable(IgnoreDailyLimits());
	}

	protected virtual int GetAdsPerSession()
	{
		return AdManager.ADS_PER_SESSION;
	}

	protected virtual float GetAdsDelayInHours()
	{
		return AdManager.AD_TIME_DELAY_IN_HOURS;
	}

	protected virtual bool IgnoreDailyLimits()
	{
		return false;
	}

	public void ShowAd(Action successCallback)
	{
		// Call this event no matter whether an ad was shown or a fallback
		Action callbackWrapper = () => {
			OnAdWatched();
			successCallback();
		};
		
		if (CanWatchAd()) {
			AdManager.instance.ShowRewardedAd(
				this,
				callbackWrapper,
				// Failure callback
				() => {
					// Do fallback if an Ad failed to load
					if (watchAdFallback != null) watchAdFallback(callbackWrapper, null);
				}
			);
		}
		
		// Fallback!
		else if (watchAdFallback != null) {
			watchAdFallback(callbackWrapper, null);
		}
	}

	protected virtual void OnAdWatched()
	{
		_adsWatchedInSession++;
		
		// If all ads watched, make button disabled
		if (_adsWatchedInSession >= GetAdsPerSession()) {
			_lastAdDate = Utils.CurrentTime();
		}
	}

	private void RefreshAdsCount()
	{
		DateTime now = Utils.CurrentTime();
		// The count resets whenever the delay has passed since _lastAdDate, including the default
		// date on first use. Each reset also moves _lastAdDate to now, so the next reset comes one
		// full delay later.
		if (_lastAdDate.AddHours(GetAdsDelayInHours()) <= now) {
			_adsWatchedInSession = 0;
			_lastAdDate = now;
		}
	}

	public override void WriteState(ES2Writer writer)
	{
		writer.Write(_lastAdDate.Ticks);
		writer.Write(_adsWatchedInSession);
		WriteChestSpawnerState(writer);
	}

	public override void ReadState(StateReader reader)
	{
		// Saves older than MultipleAdLocations have no ad fields, so they load as zero ticks and
		// zero ads. Chest state is read only from ChestClusters saves onward, in the same order
		// WriteState uses.
		_lastAdDate = new DateTime(reader.ReadAfterVersion(StateVersion.MultipleAdLocations, 0L));
		_adsWatchedInSession = reader.ReadAfterVersion(StateVersion.MultipleAdLocations, 0);
		if (reader.CanRead(StateVersion.ChestClusters)) {
			ReadChestSpawnerState(reader);
		}
	}

	protected override void OnResetState()
	{
		ClearChests();
		stateRead = false;
	}

	public void OnBackendAvailable()
	{
		RefreshVisualState();
	}

	public void OnBackendUnreachable()
	{
		RefreshVisualState();
	}

	public DateTime lastAdDate {
		get { return _lastAdDate; }
	}

	public bool adsEnabled {
		get { return _adsEnabled; }
		set {
			_adsEnabled = value;
			RefreshVisualState();
		}
	}
}
