using System;
using UnityEngine;

/// <summary>
/// The player's local notification settings: one switch per kind of notification, kept in the
/// player preferences ("notifications.&lt;kind&gt;", on by default). Raises onInitialized once the
/// component has started, so that the cloud messaging can ask for its permission after it.
/// </summary>
public class Notifications : MonoBehaviour
{
	/// <summary>
	/// The kinds of local notifications.
	/// </summary>
	public enum NOTIF_TYPE
	{
		CROPS,
		ANIMALS,
		PRODUCTION,
		PETS,
		EVENTS
	}

	/// <summary>
	/// Occurs when the notifications component has started.
	/// </summary>
	public static event Action onInitialized = delegate { };

	void Start()
	{
		onInitialized();
	}

	private static string GetKey(NOTIF_TYPE type)
	{
		return "notifications." + type;
	}

	public bool GetNotificationsActive(NOTIF_TYPE type)
	{
		return PlayerPrefs.GetInt(GetKey(type), 1) == 1;
	}

	public void SetNotificationsActive(NOTIF_TYPE type, bool active)
	{
		PlayerPrefs.SetInt(GetKey(type), active ? 1 : 0);
		PlayerPrefs.Save();
	}
}
