using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's local notifications: one switch per kind, kept in the player preferences
/// ("notifications.&lt;kind&gt;", on by default). When the game goes to the background, each kind
/// that is on schedules one notification for its soonest upcoming moment (crops, animal products,
/// other production done; a pet's next need; the next fishing event); coming back cancels them.
/// Raises onInitialized once the component has started, so that the cloud messaging can ask for
/// its permission after it.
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

	private readonly List<Notification> _scheduled = new List<Notification>();

	void Start()
	{
		onInitialized();
	}

	void OnApplicationPause(bool paused)
	{
		CancelAll();
		if (paused && LazyMonoBehaviour.isGameLoaded)
		{
			Schedule();
		}
	}

	private void Schedule()
	{
		var soonest = new Dictionary<NOTIF_TYPE, Pair<Type, DateTime>>();
		foreach (ProductionController production in FindObjectsOfType<ProductionController>())
		{
			if (production.IsInProduction())
			{
				// Crops and animal products are named by product, other production by its building.
				DateTime ready = Utils.CurrentTime().AddSeconds(production.GetSecondsLeft());
				if (production is FieldProductionController || production is AnimalProductionController)
				{
					Keep(soonest, production is FieldProductionController ? NOTIF_TYPE.CROPS : NOTIF_TYPE.ANIMALS, production.currentRecipe.product.type, ready);
				}
				else
				{
					Keep(soonest, NOTIF_TYPE.PRODUCTION, production.GetComponent<Building>().GetType(), ready);
				}
			}
		}
		foreach (Pet pet in GameController.pets)
		{
			Keep(soonest, NOTIF_TYPE.PETS, pet.GetType(), pet.GetUpcomingIssue().value2);
		}
		FishingEventController fishing = FindObjectOfType<FishingEventController>();
		if (fishing != null)
		{
			Keep(soonest, NOTIF_TYPE.EVENTS, null, fishing.nextEventStartTime);
		}
		foreach (KeyValuePair<NOTIF_TYPE, Pair<Type, DateTime>> entry in soonest)
		{
			if (GetNotificationsActive(entry.Key) && entry.Value.value2 > Utils.CurrentTime())
			{
				_scheduled.Add(new Notification(entry.Key, entry.Value.value1, entry.Value.value2));
			}
		}
	}

	private static void Keep(Dictionary<NOTIF_TYPE, Pair<Type, DateTime>> soonest, NOTIF_TYPE type, Type obj, DateTime date)
	{
		Pair<Type, DateTime> kept;
		if (!soonest.TryGetValue(type, out kept) || date < kept.value2)
		{
			soonest[type] = new Pair<Type, DateTime>(obj, date);
		}
	}

	private void CancelAll()
	{
		_scheduled.ForEach(n => n.Cancel());
		_scheduled.Clear();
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
