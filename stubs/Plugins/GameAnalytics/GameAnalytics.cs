// Stand-in of the GameAnalytics SDK (the enums are in src/GameAnalyticsSDK): events are recorded in this process only and sent nowhere.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		private static readonly List<string> _events = new List<string>();

		/// <summary>
		/// Every event sent in this process, oldest first, as "Kind:field:field...", e.g.
		/// "Design:QUEST_FINISHED:HARVEST" or "Resource:Source:Gems:5:QUEST:id".
		/// </summary>
		public static IList<string> recordedEvents {
			get {
				lock (_events) {
					return _events.ToArray();
				}
			}
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Record("Business", currency, amount, itemType, itemId, cartType);
		}

		/// <summary>The receipt and signature would let GameAnalytics verify the purchase; kept out of the record.</summary>
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Record("BusinessGooglePlay", currency, amount, itemType, itemId, cartType);
		}

		public static void NewDesignEvent(string eventName)
		{
			Record("Design", eventName);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Record("Progression", progressionStatus, progression01, progression02);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("Resource", flowType, currency, amount, itemType, itemId);
		}

		private static void Record(string kind, params object[] fields)
		{
			lock (_events) {
				_events.Add(kind + ":" + string.Join(":", System.Array.ConvertAll(fields, f => f == null ? string.Empty : f.ToString())));
			}
		}
	}
}
