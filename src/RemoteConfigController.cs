using System;
using UnityEngine;

/// <summary>
/// Fetches the remote configuration of the game once per session. The values come with the game
/// parameters from the backend (Params.FetchRemoteParams); this step records that the
/// configuration of this session has been fetched, so that later connection passes skip it.
/// </summary>
public class RemoteConfigController : MonoBehaviour
{
	private DateTime _lastFetch = DateTime.MinValue;

	/// <summary>
	/// When the configuration was last fetched (MinValue before the first fetch).
	/// </summary>
	public DateTime lastFetch
	{
		get { return _lastFetch; }
	}

	/// <summary>
	/// Fetches the configuration and calls back when done.
	/// </summary>
	public void FetchDataAsync(Action callback)
	{
		if (_lastFetch == DateTime.MinValue)
		{
			GameController.parameters.FetchRemoteParams(() =>
			{
				_lastFetch = Utils.CurrentTimeUtc();
				callback();
			});
			return;
		}
		callback();
	}
}
