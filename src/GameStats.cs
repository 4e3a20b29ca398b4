/*
 * Keeps running totals for a fixed set of gameplay events and exposes them for display, player
 * stats and leaderboards. The constructor seeds every measured type with 0, so the direct
 * dictionary lookups in the getters cannot miss a key. StartMonitoring subscribes to the events,
 * so counting starts only once it is called. If the fish total is still zero at that point, it is
 * seeded from the achievements counter. Saving writes the totals and, as a side step, reports
 * scores to game services when the local user is authenticated.
 */
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using SmartLocalization;


public class GameStats : SerializableObject {

	private static GameEvent.Type[] MEASURED_DATA = new GameEvent.Type[] {
		GameEvent.Type.TRUCK_ORDER_COMPLETED,
		GameEvent.Type.TRAIN_CARGO_COMPLETED,
		GameEvent.Type.TRACTOR_ORDER_COMPLETED,
		GameEvent.Type.QUEST_FINISHED,
		GameEvent.Type.TREASURE_CHEST_COLLECTED,
		GameEvent.Type.LOVE_COLLECTED,
		GameEvent.Type.COINS_COLLECTED,
		GameEvent.Type.GEMS_COLLECTED,
		GameEvent.Type.FISH_CAUGHT
	};

	private Dictionary<GameEvent.Type, string> _leaderboards = new Dictionary<GameEvent.Type, string> ();
	private Dictionary<GameEvent.Type, long> _stats = new Dictionary<GameEvent.Type, long>();


	public GameStats () {
		foreach (GameEvent.Type evtype in MEASURED_DATA) {
			_stats[evtype] = 0;
		}
	}

	public void StartMonitoring () {
		Events.Register (HandleEvent, MEASURED_DATA);

		// This seeding only happens while the count is zero, so a loaded nonzero total is kept.
		if (_stats [GameEvent.Type.FISH_CAUGHT] == 0) {
			_stats [GameEvent.Type.FISH_CAUGHT] = Achievements.instance.GetSumaryCounterForGroup ("Fishing.Fish");
		}
	}

	/// <summary>
	/// Each label comes from the localization key "Stat." plus the enum name, for example
	/// "Stat.QUEST_FINISHED". Entries are listed in MEASURED_DATA order.
	/// </summary>
	public List<KeyValuePair<string,string>> GetStatsForDisplay () {
		List<KeyValuePair<string,string>> stats = new List<KeyValuePair<string, string>> ();

		LanguageManager lm = LanguageManager.Instance;
		string prefix = "Stat.{0}";

		foreach (GameEvent.Type evtype in MEASURED_DATA) {
			string name = lm.GetTextValue (string.Format (prefix, evtype.ToString ()));

			stats.Add (new KeyValuePair<string,string> (name, _stats [evtype].ToString ()));	
		}

		return stats;
	}

	public long completedDeliveryTruckOrders {
		get { return _stats[GameEvent.Type.TRUCK_ORDER_COMPLETED]; }
	}

	public long collectedLove {
		get { return _stats[GameEvent.Type.LOVE_COLLECTED]; }
	}	
		
	public long treasureChestsCollected {
		get { return _stats[GameEvent.Type.TREASURE_CHEST_COLLECTED]; }
	}

	public long fishCaught {
		get { return _stats[GameEvent.Type.FISH_CAUGHT]; }
	}

	/// <summary>
	/// Completion events count one each. Love, gems and coins add the int carried by the event, so
	/// collecting 25 coins adds 25.
	/// </summary>
	private void HandleEvent (GameEvent ev) {
		switch (ev.type) {
		case GameEvent.Type.TRUCK_ORDER_COMPLETED:
		case GameEvent.Type.TRAIN_CARGO_COMPLETED:
		case GameEvent.Type.TRACTOR_ORDER_COMPLETED:
		case GameEvent.Type.TREASURE_CHEST_COLLECTED:
		case GameEvent.Type.QUEST_FINISHED:
		case GameEvent.Type.FISH_CAUGHT:
			Add (ev.type, 1);
			break;
		case GameEvent.Type.LOVE_COLLECTED:
		case GameEvent.Type.GEMS_COLLECTED:
		case GameEvent.Type.COINS_COLLECTED:
			Add (ev.type, ev.GetObject<int>());
			break;
		}
	}

	/// <summary>
	/// TryGetValue leaves old at 0 for a type not yet present. The int amount is added to a long
	/// total.
	/// </summary>
	private void Add (GameEvent.Type ev, int amount) {
		long old = 0;
		_stats.TryGetValue (ev, out old);

		_stats [ev] = old + amount;
	}
		
	/// <summary>
	/// Only the types present in the save are overwritten, so any measured type missing from an
	/// older save keeps its seeded 0. The layout is a count followed by pairs of int type and long
	/// value, matching WriteState.
	/// </summary>
	public void ReadState (StateReader reader) {
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++) {
			GameEvent.Type type = (GameEvent.Type)reader.Read<int> ();
			_stats [type] = reader.Read<long> ();
		}
	}

	public void WriteState (ES2Writer writer) {
		writer.Write (_stats.Count);
		foreach (KeyValuePair<GameEvent.Type, long> entry in _stats) {
			writer.Write ((int)entry.Key);
			writer.Write (entry.Value);
		}

		UpdateLeaderboards ();
	}

	/// <summary>
	/// Each leaderboard entry maps an event type to a global leaderboard ID. It is reported only if
	/// a total exists for that type.
	/// </summary>
	private void UpdateLeaderboards () {
		if (NPBinding.GameServices.LocalUser.IsAuthenticated) {
			foreach (KeyValuePair<GameEvent.Type, string> entry in _leaderboards) {
				long value;
				if (_stats.TryGetValue (entry.Key, out value)) {
					NPBinding.GameServices.ReportScoreWithGlobalID (entry.Value, value, OnScoreReported);
				}
			}
		}
	}

	private void OnScoreReported (bool success, string error) {
	}

	/// <summary>
	/// A new snapshot is built on every get. The day number is taken from the duty controller, not
	/// from these totals.
	/// </summary>
	public PlayerStats playerStats {
		get {
			PlayerStats ps = new PlayerStats ();
			ps.truckOrders = completedDeliveryTruckOrders;
			ps.trainOrders = _stats [GameEvent.Type.TRAIN_CARGO_COMPLETED];
			ps.tractorOrders = _stats [GameEvent.Type.TRACTOR_ORDER_COMPLETED];
			ps.quests = _stats [GameEvent.Type.QUEST_FINISHED];
			ps.chests = treasureChestsCollected;
			ps.love = collectedLove;
			ps.totalCoins = _stats [GameEvent.Type.COINS_COLLECTED];
			ps.totalGems = _stats [GameEvent.Type.GEMS_COLLECTED];
			ps.day = GameController.dutyController.gameDayNumber;
			ps.fishCaught = _stats [GameEvent.Type.FISH_CAUGHT];
			return ps;
		}
	}
}
