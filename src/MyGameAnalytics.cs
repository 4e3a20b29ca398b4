/*
 * Sends game activity to two analytics back ends, Firebase Analytics and GameAnalytics. On game
 * initialization it checks Firebase dependencies once and keeps the result in a static flag. It
 * then registers handlers that turn game events into design, purchase and resource records, and
 * OnDestroy unregisters them by event type. The static LogDesign, LogIAP and
 * LogResourceGet/LogResourceSpend methods can also be called from elsewhere. Design events to both
 * back ends and Firebase resource events are dropped while the flag is false, but GameAnalytics
 * progression, business and resource events are sent regardless.
 */
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Analytics;
using GameAnalyticsSDK;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;

public class MyGameAnalytics : LazyMonoBehaviour
{
	/// <summary>
	/// Names where a resource came from or went to. The member name becomes the Firebase "way"
	/// parameter and the GameAnalytics resource item type, so renaming a member changes reported
	/// data.
	/// </summary>
	public enum RESOURCE_FLOW_WAY
	{
		IAP = 0,
		BirdTreasure = 1,
		TreasureChest = 2,
		RoadsideShop = 3,
		Casino = 4,
		Cinema = 5,
		Jackpot = 6,
		ProductionOrConstruction = 7,
		Quest = 8,
		Truck = 9,
		Tractor = 10,
		Train = 11,
		Achievement = 12,
		Building = 13,
		Decoration = 14,
		BuildingUpgrade = 15,
		PetFeed = 16,
		Rushing = 17,
		ProductOrResource = 18,
		ExchangeForChestOrCoins = 19,
		PromoGuy = 20,
		DaylightExtend = 21
	}

	/// <summary>
	/// Each member name, lowercased, becomes a Firebase parameter key, e.g. FARMLEVEL is sent as
	/// "farmlevel".
	/// </summary>
	public enum ParameterType
	{
		ID = 0,
		LEVEL = 1,
		FARMLEVEL = 2,
		TYPE = 3,
		QUEST = 4,
		SOURCE = 5,
		COUNT = 6,
		TYPECOUNT = 7,
		TYPELEVEL = 8
	}

	/// <summary>
	/// Static so the static logging methods can read it. It stays false until OnGameInitialized
	/// runs, so Firebase logging attempted before then is skipped.
	/// </summary>
	private static bool _isFirebaseAvailable;

	/// <summary>
	/// Callers use these names, but analytics receives the string values, which differ from the
	/// names: IAP_OFFER_SHOWN is sent as "IAP_OFFER_SHOW".
	/// </summary>
	public const string IAP_OFFER_SHOWN = "IAP_OFFER_SHOW";

	public const string IAP_OFFER_OPENED = "IAP_OFFER_OPEN";

	public const string IAP_OFFER_BUY_START = "IAP_OFFER_START";

	public const string IAP_OFFER_BUY_FINISH = "IAP_OFFER_FINISH";

	public const string IAP_OFFER_BUY_CANCEL = "IAP_OFFER_CANCEL";

	protected override void OnGameInitialized()
	{
		base.OnGameInitialized();
		// The dependency check runs synchronously here, and its outcome decides every later
		// Firebase call in this class.
		DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
		_isFirebaseAvailable = dependencyStatus == DependencyStatus.Available;
		if (!_isFirebaseAvailable)
		{
			Debug.LogErrorFormat("Firebase Analytics not available! Reason: {0}", dependencyStatus);
		}
		if (_isFirebaseAvailable)
		{
			// The login event is sent once per initialization, and only when Firebase is
			// available.
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
		}
		Events.Register(delegate(GameEvent e)
		{
			// Each Events.Register call pairs a handler with the event types it listens to. This
			// handler reads the farm level from GameController when the event fires, not from the
			// event object.
			LogDesign(GameEvent.Type.FARM_LEVEL, new Pair<ParameterType, string>(ParameterType.LEVEL, GameController.farmLevel.ToString()), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.FARM_LEVEL
		});
		Events.Register(delegate(GameEvent e)
		{
			// The value joins the event object's runtime type name and the farm level, e.g. a type
			// "X" at farm level 5 gives "X: 5".
			LogDesign("BUILDING_REPAIRED", new Pair<ParameterType, string>(ParameterType.TYPELEVEL, string.Format("{0}: {1}", e.GetObject().GetType().ToString(), GameController.farmLevel.ToString())), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.REPAIR_BUILDING
		});
		Events.Register(delegate(GameEvent e)
		{
			LogDesign("BUILDING_CONSTRUCTION_STARTED", new Pair<ParameterType, string>(ParameterType.TYPELEVEL, string.Format("{0}: {1}", e.GetObject().GetType().ToString(), GameController.farmLevel.ToString())), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.BUILDING_CONSTRUCTION_STARTED
		});
		Events.Register(delegate(GameEvent e)
		{
			LogDesign(GameEvent.Type.PET_CHOSEN, new Pair<ParameterType, string>(ParameterType.TYPE, e.GetObject().ToString()), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.PET_CHOSEN
		});
		Events.Register(delegate(GameEvent e)
		{
			// The event object must be a Building here, and the building's own level is reported
			// rather than the farm level.
			Building building = e.GetObject<Building>();
			LogDesign(GameEvent.Type.BUILDING_LEVEL_UP.ToString(), new Pair<ParameterType, string>(ParameterType.LEVEL, string.Format("{0}: {1}", building.GetType().ToString(), building.currentLevel.ToString())), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.BUILDING_LEVEL_UP
		});
		Events.Register(delegate(GameEvent e)
		{
			StoreInventory.PurchaseInformation purchaseInformation = e.GetObject<StoreInventory.PurchaseInformation>();
			string iapId = purchaseInformation.item.iapId;
			string id = purchaseInformation.item.id;
			// Any offer type other than GemsPack is reported as "SpecialOffer".
			string itemType = (purchaseInformation.item.offerType != OfferType.GemsPack) ? "SpecialOffer" : "Gems";
			// The price is converted to hundredths and the cast truncates toward zero, e.g. a
			// price of 2.5 gives 250.
			int amount = (int)(purchaseInformation.price * 100f);
			LogIAP(purchaseInformation.currency, amount, itemType, iapId, id, purchaseInformation.receipt, GameController.store.usingProfiledOffers);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.IAP_PURCHASED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.LAND_EXPANDED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.LAND_EXPANDED
		});
		Events.Register(delegate(GameEvent e)
		{
			// The chest name comes from the runtime type of the event object, with "Treasure"
			// stripped.
			LogDesign(GameEvent.Type.TREASURE_CHEST_SPAWNED, new Pair<ParameterType, string>(ParameterType.TYPE, GetTreasureChestShortName(e.GetObject().GetType())), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.TREASURE_CHEST_SPAWNED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.TRAIN_CARGO_COMPLETED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.TRAIN_CARGO_COMPLETED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.TRACTOR_ORDER_STARTED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.TRACTOR_ORDER_STARTED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.TRACTOR_ORDER_COMPLETED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.TRACTOR_ORDER_COMPLETED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.TRUCK_ORDER_COMPLETED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.TRUCK_ORDER_COMPLETED
		});
		Events.Register(delegate(GameEvent e)
		{
			Quest quest = e.GetObject<Quest>();
			// The quest must have at least one task, because only tasks[0] is read. Its action
			// name has every "ITEM_SOLD" substring removed before it is logged.
			LogDesign(GameEvent.Type.QUEST_FINISHED, new Pair<ParameterType, string>(ParameterType.QUEST, quest.tasks[0].action.ToString().Replace("ITEM_SOLD", string.Empty)), null);
			// Tutorial completion is inferred only from a tutorial quest whose first task is
			// PET_PLAY_FINISHED or WEARABLE_PUT_ON.
			if (quest.isTutorial && (quest.tasks[0].action == GameEvent.Type.PET_PLAY_FINISHED || quest.tasks[0].action == GameEvent.Type.WEARABLE_PUT_ON))
			{
				LogDesign("TUTORIAL_COMPLETED");
			}
			if (quest.isPrioritized)
			{
				// Ids of zero or less are not logged. Positive ids are turned into labels by
				// MapQuestIdToName.
				int prioritizedQuestId = GameController.dailyQuests.GetPrioritizedQuestId(quest);
				if (prioritizedQuestId > 0)
				{
					LogDesign("TUTORIAL_STEP", new Pair<ParameterType, string>(ParameterType.QUEST, MapQuestIdToName(prioritizedQuestId)), null);
				}
			}
		}, new GameEvent.Type[]
		{
			GameEvent.Type.QUEST_FINISHED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.POO_COLLECTED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.POO_COLLECTED
		});
		Events.Register(delegate(GameEvent e)
		{
			// Concatenating string.Empty converts chestType to its string form.
			LogDesign(GameEvent.Type.PERSONAL_GOAL_REACHED, new Pair<ParameterType, string>(ParameterType.TYPE, e.GetObject<PersonalGoal>().chestType + string.Empty), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.PERSONAL_GOAL_REACHED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.OBSTACLE_REMOVED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.OBSTACLE_REMOVED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.LOVE_COLLECTED.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.LOVE_COLLECTED
		});
		Events.Register(delegate(GameEvent e)
		{
			// Unlike the TREASURE_CHEST_SPAWNED handler, this event's object is itself a
			// System.Type, so it is passed straight to GetTreasureChestShortName.
			LogDesign(GameEvent.Type.LOVE_COMPLETED, new Pair<ParameterType, string>(ParameterType.TYPE, GetTreasureChestShortName(e.GetObject<System.Type>())), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.LOVE_COMPLETED
		});
		Events.Register(delegate(GameEvent e)
		{
			LogDesign(GameEvent.Type.PET_PLAY, new Pair<ParameterType, string>(ParameterType.TYPE, e.GetObject().GetType() + string.Empty), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.PET_PLAY
		});
		Events.Register(delegate(GameEvent e)
		{
			LogDesign(GameEvent.Type.WEARABLE_PUT_ON, new Pair<ParameterType, string>(ParameterType.TYPE, e.GetObject().GetType() + string.Empty), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.WEARABLE_PUT_ON
		});
		Events.Register(delegate(GameEvent e)
		{
			ProductCount productCount = e.GetObject<ProductCount>();
			// PRODUCT_COLLECTED is logged only for product types assignable to CollectibleProduct.
			// All other types are ignored.
			if (typeof(CollectibleProduct).IsAssignableFrom(productCount.type))
			{
				LogDesign("COLLECTIBLE_COLLECTED", new Pair<ParameterType, string>(ParameterType.TYPE, productCount.type + string.Empty), null);
			}
		}, new GameEvent.Type[]
		{
			GameEvent.Type.PRODUCT_COLLECTED
		});
		Events.Register(delegate(GameEvent e)
		{
			CollectibleProduct collectibleProduct = e.GetObject<CollectibleProduct>();
		}, new GameEvent.Type[]
		{
			GameEvent.Type.COLLECTIBLE_ITEM_UNLOCKED
		});
		Events.Register(delegate
		{
			LogDesign(GameEvent.Type.SPIN_FORTUNE_WHEEL.ToString());
		}, new GameEvent.Type[]
		{
			GameEvent.Type.SPIN_FORTUNE_WHEEL
		});
		Events.Register(delegate(GameEvent e)
		{
			// One handler serves both WATCH_MOVIE and AD_WATCHED, and both are reported under the
			// single name "AD_WATCHED". The event object must be a System.Type naming the source.
			LogDesign("AD_WATCHED", new Pair<ParameterType, string>(ParameterType.SOURCE, e.GetObject<System.Type>() + string.Empty), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.WATCH_MOVIE,
			GameEvent.Type.AD_WATCHED
		});
		Events.Register(delegate(GameEvent e)
		{
			LogDesign(GameEvent.Type.MEDAL_GIVEN, new Pair<ParameterType, string>(ParameterType.TYPE, e.GetObject() + string.Empty), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.MEDAL_GIVEN
		});
		Events.Register(delegate(GameEvent e)
		{
			LogDesign(GameEvent.Type.PLAYER_LIKE_CLAIMED, new Pair<ParameterType, string>(ParameterType.FARMLEVEL, GameController.farmLevel.ToString()), null);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.PLAYER_LIKE_CLAIMED
		});
		Events.Register(delegate(GameEvent e)
		{
			Achievement achievement = e.GetObject<Achievement>();
			// Only the first reward item is logged, with the achievement id as item id, so the
			// reward's item list must not be empty.
			LogResourceGet(achievement.reward.items[0], RESOURCE_FLOW_WAY.Achievement, achievement.id);
		}, new GameEvent.Type[]
		{
			GameEvent.Type.ACHIEVEMENT_REWARDED
		});
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Handlers are removed by event type, so this list must name every type registered in
		// OnGameInitialized for those handlers to be removed.
		Events.UnregisterAll(new GameEvent.Type[]
		{
			GameEvent.Type.FARM_LEVEL,
			GameEvent.Type.REPAIR_BUILDING,
			GameEvent.Type.PET_CHOSEN,
			GameEvent.Type.BUILDING_LEVEL_UP,
			GameEvent.Type.IAP_PURCHASED,
			GameEvent.Type.LAND_EXPANDED,
			GameEvent.Type.TREASURE_CHEST_SPAWNED,
			GameEvent.Type.TRAIN_CARGO_COMPLETED,
			GameEvent.Type.TRACTOR_ORDER_STARTED,
			GameEvent.Type.TRACTOR_ORDER_COMPLETED,
			GameEvent.Type.TRUCK_ORDER_COMPLETED,
			GameEvent.Type.QUEST_FINISHED,
			GameEvent.Type.POO_COLLECTED,
			GameEvent.Type.PERSONAL_GOAL_REACHED,
			GameEvent.Type.OBSTACLE_REMOVED,
			GameEvent.Type.LOVE_COLLECTED,
			GameEvent.Type.LOVE_COMPLETED,
			GameEvent.Type.PET_PLAY,
			GameEvent.Type.WEARABLE_PUT_ON,
			GameEvent.Type.PRODUCT_COLLECTED,
			GameEvent.Type.COLLECTIBLE_ITEM_UNLOCKED,
			GameEvent.Type.SPIN_FORTUNE_WHEEL,
			GameEvent.Type.WATCH_MOVIE,
			GameEvent.Type.PET_SELECTION_RUSHED,
			GameEvent.Type.MEDAL_GIVEN,
			GameEvent.Type.PLAYER_LIKE_CLAIMED,
			GameEvent.Type.ACHIEVEMENT_REWARDED,
			GameEvent.Type.BUILDING_CONSTRUCTION_STARTED
		});
	}

	public static void LogIAP(string currency, int amount, string itemType, string itemId, string offerId, string receipt, bool usingProfilledOffers)
	{
		// On Google Play the receipt is parsed for the purchase JSON and its signature, which feed
		// the verified business event. Every other store gets a plain business event and is logged
		// as unverified.
		if (StandardPurchasingModule.Instance().appStore == AppStore.GooglePlay)
		{
			Pair<string, string> pair = ParseGooglePlayReceipt(receipt);
			GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, "cartType", pair.value1, pair.value2);
			LogDesign("PURCHASE_VERIFIED", new Pair<ParameterType, string>(ParameterType.ID, itemId), new Pair<ParameterType, string>(ParameterType.TYPE, offerId));
		}
		else
		{
			GameAnalytics.NewBusinessEvent(currency, amount, itemType, itemId, "cartType");
			LogDesign("PURCHASE_UNVERIFIED", new Pair<ParameterType, string>(ParameterType.ID, itemId), new Pair<ParameterType, string>(ParameterType.TYPE, offerId));
		}
		// After the business event, a Firebase design event is logged as well.
		LogFirebaseIAP(currency, amount, itemType, itemId, offerId, string.Empty, usingProfilledOffers);
	}

	private static void LogFirebaseIAP(string currency, int amount, string itemType, string itemId, string offerId, string receipt, bool usingProfiledOffers)
	{
		// Only itemId and offerId are used. Going through LogDesign, this also produces a
		// GameAnalytics design event "IAP_PURCHASED:<itemId>:<offerId>" when offerId is non-empty.
		LogDesign(GameEvent.Type.IAP_PURCHASED, new Pair<ParameterType, string>(ParameterType.TYPE, itemId), new Pair<ParameterType, string>(ParameterType.SOURCE, offerId));
	}

	private static Pair<string, string> ParseGooglePlayReceipt(string receipt)
	{
		// The receipt is JSON whose "Payload" field is a string holding a second JSON object with
		// "json" and "signature" fields. If the receipt has any other shape, a cast or key lookup
		// throws.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
		string text = (string)dictionary["Payload"];
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)MiniJson.JsonDecode(text);
		return new Pair<string, string>((string)dictionary2["json"], (string)dictionary2["signature"]);
	}

	/// <summary>
	/// Each call sends a design event and a GameAnalytics Complete progression event. With a value,
	/// it is sent as the "type" parameter. Without one, the current farm level is used. E.g.
	/// LogDesign("LAND_EXPANDED") at farm level 7 sends Firebase LAND_EXPANDED {farmlevel: "7"},
	/// design "LAND_EXPANDED:7" and progression LAND_EXPANDED/7.
	/// </summary>
	public static void LogDesign(string eventName, string value = null)
	{
		if (value != null)
		{
			// With a single Pair argument this resolves to the three-argument overload, with
			// param2 left null.
			LogDesign(eventName, new Pair<ParameterType, string>(ParameterType.TYPE, value));
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, eventName, value);
		}
		else
		{
			LogDesign(eventName, new Pair<ParameterType, string>(ParameterType.FARMLEVEL, GameController.farmLevel.ToString()));
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, eventName, GameController.farmLevel.ToString());
		}
	}

	/// <summary>
	/// The event type's enum name becomes the event name.
	/// </summary>
	public static void LogDesign(GameEvent.Type eventName, Pair<ParameterType, string> param1, Pair<ParameterType, string> param2 = null)
	{
		LogDesign(eventName.ToString(), param1, param2);
	}

	public static void LogDesign(string eventName, Pair<ParameterType, string> param1, Pair<ParameterType, string> param2 = null)
	{
		// When Firebase is unavailable, this return also skips the GameAnalytics design event
		// below.
		if (!_isFirebaseAvailable)
		{
			return;
		}
		Parameter[] parameters;
		// A second parameter is dropped when it is null or its value is empty, so a one-parameter
		// event is sent.
		if (param2 == null || param2.value2.IsEmpty())
		{
			parameters = new Parameter[]
			{
				new Parameter(param1.value1.ToString().ToLowerInvariant(), param1.value2)
			};
		}
		else
		{
			parameters = new Parameter[]
			{
				new Parameter(param1.value1.ToString().ToLowerInvariant(), param1.value2),
				new Parameter(param2.value1.ToString().ToLowerInvariant(), param2.value2)
			};
		}
		FirebaseAnalytics.LogEvent(eventName, parameters);
		if (param2 == null || param2.value2.IsEmpty())
		{
			// GameAnalytics design event ids are colon-separated. A value that itself contains a
			// colon, such as "X: 5", adds another segment.
			GameAnalytics.NewDesignEvent(string.Format("{0}:{1}", eventName, param1.value2));
		}
		else
		{
			GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", eventName, param1.value2, param2.value2));
		}
	}

	public static void LogResourceGet(Reward reward, RESOURCE_FLOW_WAY way)
	{
		LogResourceGet(reward, way, way.ToString());
	}

	public static void LogResourceGet(ProductCount pc, RESOURCE_FLOW_WAY way)
	{
		LogResourceGet(pc, way, way.ToString());
	}

	public static void LogResourceGet(ProductCount pc, RESOURCE_FLOW_WAY way, string itemId)
	{
		// FarmTool and its subtypes are merged into FarmTool for the Firebase event name only. The
		// GameAnalytics call below still reports the exact pc.type.
		System.Type type = pc.type;
		if (typeof(FarmTool).IsAssignableFrom(type))
		{
			type = typeof(FarmTool);
		}
		LogResource("GET", way, type, pc.count, itemId);
		// The Source flow marks a gain. Both way and itemId are passed as the GameAnalytics item
		// type and item id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, pc.type + string.Empty, (float)pc.count, way.ToString(), itemId);
	}

	public static void LogResourceGet(Reward reward, RESOURCE_FLOW_WAY way, string itemId)
	{
		// Each reward item is logged separately, with the same FarmTool merging as the single-item
		// overload. An empty item list logs nothing.
		using (List<ProductCount>.Enumerator enumerator = reward.items.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ProductCount current = enumerator.Current;
				System.Type type = current.type;
				if (typeof(FarmTool).IsAssignableFrom(type))
				{
					type = typeof(FarmTool);
				}
				LogResource("GET", way, type, current.count, itemId);
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, current.type + string.Empty, (float)current.count, way.ToString(), itemId);
			}
		}
	}

	public static void LogResourceSpend(ProductCount pc, RESOURCE_FLOW_WAY way)
	{
		LogResourceSpend(pc, way, way.ToString());
	}

	public static void LogResourceSpend(ProductCount pc, RESOURCE_FLOW_WAY way, string itemId)
	{
		// Spending does not merge FarmTool subtypes, and GameAnalytics records it as a Sink flow.
		LogResource("SPEND", way, pc.type, pc.count, itemId);
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, pc.type + string.Empty, (float)pc.count, way.ToString(), itemId);
	}

	private static void LogResource(string getOrSpend, RESOURCE_FLOW_WAY way, System.Type type, int count, string itemId)
	{
		if (!_isFirebaseAvailable)
		{
			return;
		}
		// The "type" parameter carries itemId, while the resource's System.Type goes into the
		// event name instead.
		Parameter[] parameters = new Parameter[]
		{
			new Parameter("way", way.ToString()),
			new Parameter("count", count),
			new Parameter("type", itemId)
		};
		// The event name is built from the direction and the type's ToString, e.g. "GET" with type
		// T gives "GET_RESOURCE_T".
		FirebaseAnalytics.LogEvent(string.Format("{0}_RESOURCE_{1}", getOrSpend, type), parameters);
	}

	private string GetTreasureChestShortName(System.Type chestType)
	{
		// Every occurrence of "Treasure" is removed, e.g. a type named "TreasureX" gives "X".
		return chestType.ToString().Replace("Treasure", string.Empty);
	}

	/// <summary>
	/// Maps prioritized quest group ids to fixed step labels for the TUTORIAL_STEP event. An id
	/// with no case, such as 26, returns "UnrecognisedID: " followed by the id.
	/// </summary>
	private string MapQuestIdToName(int groupId)
	{
		switch (groupId)
		{
		case 1:
			return "1_T_Repair_buildings";
		case 2:
			return "2_T_Place_fields";
		case 3:
			return "3_T_Build_windmill";
		case 4:
			return "4_T_Build_henhouse";
		case 5:
			return "5_T_Eggs_truck_order";
		case 6:
			return "6_T_Farm_renamed";
		case 7:
			return "7_B_Truck_orders";
		case 8:
			return "8_P_Pet_chosen";
		case 9:
			return "9_P_Pet_products";
		case 10:
			return "10_P_Pet_feed_heal";
		case 11:
			return "11_P_Pet_chest";
		case 12:
			return "12_P_Pet_wearables";
		case 13:
			return "13_H_Obstacles_removed";
		case 14:
			return "14_H_Decorations";
		case 15:
			return "15_B_Casino_Cinema";
		case 16:
			return "16_F_Apple_tree";
		case 17:
			return "17_F_Tree_watered";
		case 18:
			return "18_Bridge";
		case 19:
			return "19_WaterMill";
		case 20:
			return "20_TrainStation";
		case 21:
			return "21_Tractor";
		case 22:
			return "22_B_Shop";
		case 23:
			return "23_F_Fields_crops";
		case 24:
			return "24_F_Chickens";
		case 25:
			return "25_F_Cows";
		case 27:
			return "27_P_Love_collected";
		case 28:
			return "28_B_Bird_treasures";
		case 29:
			return "29_B_Truck_orders_2";
		case 30:
			return "30_F_Dairy";
		case 31:
			return "31_F_Boat";
		case 32:
			return "32_F_Fish_caught";
		default:
			return "UnrecognisedID: " + groupId;
		}
	}
}
