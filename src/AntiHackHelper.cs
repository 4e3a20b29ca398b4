using System;
using UnityEngine;

/// <summary>
/// Reports the app's signing signatures and looks for known cheating apps, so the backend can
/// tell a modified game.
/// </summary>
public static class AntiHackHelper
{
	/// <summary>
	/// The hashes of the package's signing certificates (none outside Android).
	/// </summary>
	public static string[] GetAndroidSignatures()
	{
#if UNITY_ANDROID
		try
		{
			using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
				string signature = activity.Call<string>("getPackageSignatureHash");
				return string.IsNullOrEmpty(signature) ? new string[0] : new[] { signature };
			}
		}
		catch (Exception e)
		{
			Debug.LogWarningFormat("Signatures unavailable: {0}", e.Message);
		}
#endif
		return new string[0];
	}

	/// <summary>
	/// Calls back with the hash of a cheating app found on the device, or null.
	/// </summary>
	public static void CheckHackAppPresence(Action<string> callback)
	{
		string found = null;
#if UNITY_ANDROID
		try
		{
			using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
				found = activity.Call<string>("findHackApp");
			}
		}
		catch (Exception e)
		{
			Debug.LogWarningFormat("Hack app check unavailable: {0}", e.Message);
		}
#endif
		callback(found);
	}
}
