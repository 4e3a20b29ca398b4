// Stand-in of the game's servers: what they keep (players, sessions, relationships, likes, scores, roadside shops, saved states, sale, events, logins, messages), in memory and in a file in the server's folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
	/// <summary>
	/// Everything the servers remember, behind one lock. Every answer is made from what earlier
	/// calls stored or from the request itself. With a folder, all but the messaging subscriptions
	/// (live connections) is kept in its file: read at start, written on each change.
	/// </summary>
	public sealed class ServerStore
	{
		/// <summary>A refused call: the router answers with this HTTP status.</summary>
		public sealed class Refusal : Exception
		{
			public readonly int status;

			public Refusal(int status, string message) : base(message)
			{
				this.status = status;
			}
		}

		private const int TYPE_FOLLOWER = 0;
		private const int TYPE_FRIEND = 1;
		private const int STATUS_ACCEPTED = 0;
		private const int STATUS_SENT = 1;
		private const int STATUS_RECEIVED = 2;

		/// <summary>Boxes of a stall nobody has extended yet (the game's MyRoadsideShop.START_SIZE).</summary>
		private const int DEFAULT_SHOP_SIZE = 4;

		/// <summary>Longest player list a ranking call answers with.</summary>
		private const int RANKING_SIZE = 100;

		private const string DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffZ";

		/// <summary>Fields of a player that only the server changes.</summary>
		private static readonly string[] SERVER_OWNED = { "id", "likes", "banned", "modified", "roadsideShopId" };

		/// <summary>The file in the server's folder that keeps what the servers were told.</summary>
		private const string FILE_NAME = "server.json";

		/// <summary>
		/// Hashes of the genuine package's signing certificates. None is known here (no key data), so
		/// every session counts as a modified install.
		/// </summary>
		private static readonly string[] GENUINE_SIGNATURES = { };

		/// <summary>Fields a new session brings; the rest of a known player stays as stored.</summary>
		private static readonly string[] SESSION_FIELDS = { "localId", "platform", "localTimeOffset", "networkTimeOffset", "version", "signatures" };

		private class Relation
		{
			public long id;
			public string from;
			public string to;
			public int type;
			public bool accepted;
			public DateTime date;
		}

		private class Shop
		{
			public long id;
			public int size = DEFAULT_SHOP_SIZE;
			public DateTime lastSale;
			public List<JsonObject> items = new List<JsonObject>();
		}

		private class User
		{
			public string userid;
			public string username;
			public string email;
			public byte[] salt;
			public byte[] hash;
		}

		private class Subscription
		{
			public string topic;
			public Queue<JsonObject> pending = new Queue<JsonObject>();
			public HashSet<string> outstanding = new HashSet<string>();
		}

		private readonly object _lock = new object();
		private readonly Dictionary<string, JsonObject> _players = new Dictionary<string, JsonObject>();
		private readonly Dictionary<string, JsonObject> _stats = new Dictionary<string, JsonObject>();
		/// <summary>The install (localId) each account's last session came from.</summary>
		private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
		private readonly List<Relation> _relations = new List<Relation>();
		private readonly Dictionary<string, Dictionary<string, JsonObject>> _boards = new Dictionary<string, Dictionary<string, JsonObject>>();
		private readonly Dictionary<string, Shop> _shops = new Dictionary<string, Shop>();
		private readonly Dictionary<string, byte[]> _blobs = new Dictionary<string, byte[]>();
		private readonly Dictionary<string, byte[]> _cloud = new Dictionary<string, byte[]>();
		private readonly Dictionary<string, long> _cloudChecksums = new Dictionary<string, long>();
		private readonly List<JsonObject> _events = new List<JsonObject>();
		private readonly List<JsonObject> _fishingEvents = new List<JsonObject>();
		private readonly List<JsonObject> _sales = new List<JsonObject>();
		private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
		private readonly HashSet<string> _redeemed = new HashSet<string>();
		private readonly List<JsonObject> _reports = new List<JsonObject>();
		private readonly List<JsonObject> _errors = new List<JsonObject>();
		private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
		private readonly Dictionary<string, Subscription> _subscriptions = new Dictionary<string, Subscription>();
		private string _params;
		private long _paramsTimestamp;
		private long _nextId = 1;
		private bool _closed;
		private readonly string _file;

		/// <summary>A store kept in memory only.</summary>
		public ServerStore() : this(null)
		{
		}

		/// <summary>A store kept in the folder's file (the folder is made if missing); null keeps it in memory only.</summary>
		public ServerStore(string folder)
		{
			if (folder != null) {
				Directory.CreateDirectory(folder);
				_file = Path.Combine(folder, FILE_NAME);
				if (File.Exists(_file)) {
					Load(JsonNode.Parse(File.ReadAllText(_file)).AsObject());
				}
			}
		}

		#region Set by the host or a test (what the game's operators would publish)

		/// <summary>The parameter sheets getParams answers with: a JSON object of sheets.</summary>
		public void SetParams(string json)
		{
			lock (_lock) {
				_params = json;
				_paramsTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				Changed();
			}
		}

		/// <summary>A global event (GlobalEventInfo JSON) for getCurrentEvent.</summary>
		public void AddGlobalEvent(string json)
		{
			lock (_lock) {
				_events.Add(JsonNode.Parse(json).AsObject());
				Changed();
			}
		}

		/// <summary>A fishing competition (GlobalEventInfo JSON) for getFishingEvent.</summary>
		public void AddFishingEvent(string json)
		{
			lock (_lock) {
				_fishingEvents.Add(JsonNode.Parse(json).AsObject());
				Changed();
			}
		}

		/// <summary>A sale (IAPSaleInfo JSON) for getCurrentSale.</summary>
		public void AddSale(string json)
		{
			lock (_lock) {
				_sales.Add(JsonNode.Parse(json).AsObject());
				Changed();
			}
		}

		/// <summary>A code redeemCode turns into the item id, once per player.</summary>
		public void AddRedeemCode(string code, string itemId)
		{
			lock (_lock) {
				_codes[code] = itemId;
				Changed();
			}
		}

		#endregion

		#region Players

		public JsonObject StartSession(JsonObject player)
		{
			lock (_lock) {
				string id = Str(player, "id");
				if (string.IsNullOrEmpty(id)) {
					id = Guid.NewGuid().ToString();
				}
				JsonObject stored;
				if (_players.TryGetValue(id, out stored)) {
					foreach (string field in SESSION_FIELDS) {
						if (player.ContainsKey(field)) {
							stored[field] = Clone(player[field]);
						}
					}
				} else {
					stored = NewPlayer(id);
					CopyClientFields(player, stored);
					// A new account is named after its id until the game sends the farm's name.
					if (string.IsNullOrEmpty(Str(stored, "name"))) {
						stored["name"] = "Farmer " + id.Substring(0, Math.Min(6, id.Length));
					}
					_players[id] = stored;
				}
				// When the account's last session was on another install, that install learns it was taken over.
				string previous;
				string localId = Str(stored, "localId");
				if (_sessions.TryGetValue(id, out previous) && previous != localId) {
					Publish(id, new JsonObject {
						["eventName"] = "ANOTHER_DEVICE_PLAYING",
						["recipient"] = id,
						["isPublic"] = false,
						["player"] = Clone(stored)
					});
				}
				_sessions[id] = localId;
				// The tamper check: a session without a genuine package signature is a modified install.
				stored["modified"] = !Strings(stored["signatures"]).Any(GENUINE_SIGNATURES.Contains);
				Changed();
				return Clone(stored);
			}
		}

		public JsonObject UpdatePlayer(JsonObject player, JsonObject stats)
		{
			lock (_lock) {
				string id = Str(player, "id");
				if (string.IsNullOrEmpty(id)) {
					throw new Refusal(400, "player id missing");
				}
				JsonObject stored;
				if (!_players.TryGetValue(id, out stored)) {
					stored = NewPlayer(id);
					_players[id] = stored;
				}
				CopyClientFields(player, stored);
				if (stats != null) {
					_stats[id] = Clone(stats);
				}
				Changed();
				return Clone(stored);
			}
		}

		/// <summary>The one player whose property equals the value; "tag" is the short form of the id.</summary>
		public JsonObject FindPlayer(JsonObject filter)
		{
			lock (_lock) {
				string property = Str(filter, "propertyName");
				var values = Strings(filter["array"]);
				if (values.Count == 0 || string.IsNullOrEmpty(property)) {
					throw new Refusal(400, "filter missing");
				}
				JsonObject found = property == "tag"
					? Lookup(TagToId(values[0]))
					: _players.Values.FirstOrDefault(p => Str(p, property) == values[0]);
				if (found == null) {
					throw new Refusal(404, "no player with " + property + " " + values[0]);
				}
				return Clone(found);
			}
		}

		public JsonArray SelectPlayers(JsonObject filter)
		{
			lock (_lock) {
				string property = Str(filter, "propertyName");
				var values = new HashSet<string>(Strings(filter["array"]));
				var projection = Strings(filter["projection"]);
				var result = new JsonArray();
				foreach (var p in _players.Values.Where(p => values.Contains(Str(p, property)))) {
					if (projection.Count == 0) {
						result.Add(Clone(p));
					} else {
						var projected = new JsonObject { ["id"] = Str(p, "id") };
						foreach (string field in projection) {
							projected[field] = Clone(p[field]);
						}
						result.Add(projected);
					}
				}
				return result;
			}
		}

		/// <summary>The recovery code is the player's id or its tag.</summary>
		public JsonObject RecoverPlayer(string code)
		{
			lock (_lock) {
				JsonObject found = Lookup(code) ?? Lookup(TagToId(code));
				if (found == null) {
					throw new Refusal(404, "unknown recovery code");
				}
				return Clone(found);
			}
		}

		public bool Like(string playerId)
		{
			lock (_lock) {
				JsonObject player = Lookup(playerId);
				if (player == null) {
					throw new Refusal(404, "unknown player " + playerId);
				}
				player["likes"] = Long(player, "likes") + 1;
				Publish(playerId, new JsonObject {
					["eventName"] = "PLAYER_LIKED",
					["recipient"] = playerId,
					["isPublic"] = false,
					["player"] = Clone(player)
				});
				Changed();
				return true;
			}
		}

		/// <summary>Players by a numeric field, highest first; banned players are left out.</summary>
		public JsonArray RankPlayers(string field)
		{
			lock (_lock) {
				var result = new JsonArray();
				foreach (var p in _players.Values.Where(p => !Bool(p, "banned")).OrderByDescending(p => Long(p, field)).Take(RANKING_SIZE)) {
					result.Add(Clone(p));
				}
				return result;
			}
		}

		public bool ReportPlayer(JsonObject request)
		{
			lock (_lock) {
				_reports.Add(Clone(request));
				Changed();
				return true;
			}
		}

		/// <summary>The player reports received so far.</summary>
		public JsonArray Reports
		{
			get { lock (_lock) return new JsonArray(_reports.Select(r => (JsonNode)Clone(r)).ToArray()); }
		}

		public bool ReportError(JsonObject report)
		{
			lock (_lock) {
				_errors.Add(Clone(report));
				Changed();
				return true;
			}
		}

		/// <summary>The item id of a stored code, once per player; null for an unknown or used code.</summary>
		public string RedeemCode(string playerId, string code)
		{
			lock (_lock) {
				string itemId;
				if (code == null || !_codes.TryGetValue(code, out itemId) || !_redeemed.Add(playerId + "\n" + code)) {
					return null;
				}
				Changed();
				return itemId;
			}
		}

		#endregion

		#region Relationships

		public JsonArray GetRelationships(string playerId, int? type)
		{
			lock (_lock) {
				var result = new JsonArray();
				foreach (var r in _relations.Where(r => Involves(r, playerId) && (type == null || r.type == type))) {
					result.Add(View(r, playerId));
				}
				return result;
			}
		}

		public JsonObject AddRelationship(string playerId, string relatedId, int type)
		{
			lock (_lock) {
				if (string.IsNullOrEmpty(playerId) || playerId == relatedId) {
					throw new Refusal(400, "bad relationship");
				}
				if (Lookup(relatedId) == null) {
					throw new Refusal(404, "unknown player " + relatedId);
				}
				Relation r = _relations.FirstOrDefault(x => x.type == type &&
					((x.from == playerId && x.to == relatedId) || (type == TYPE_FRIEND && x.from == relatedId && x.to == playerId)));
				if (r == null) {
					r = new Relation {
						id = _nextId++, from = playerId, to = relatedId, type = type,
						accepted = type != TYPE_FRIEND, date = DateTime.UtcNow
					};
					_relations.Add(r);
					Notify(r, relatedId);
				} else if (type == TYPE_FRIEND && !r.accepted && r.to == playerId) {
					// Asking someone who already asked us is saying yes.
					r.accepted = true;
					r.date = DateTime.UtcNow;
					Notify(r, relatedId);
				}
				Changed();
				return View(r, playerId);
			}
		}

		public JsonObject AcceptRelationship(string playerId, long id)
		{
			lock (_lock) {
				Relation r = Find(playerId, id);
				if (!r.accepted && r.to == playerId) {
					r.accepted = true;
					r.date = DateTime.UtcNow;
					Notify(r, r.from);
				}
				Changed();
				return View(r, playerId);
			}
		}

		public bool RemoveRelationship(string playerId, long id)
		{
			lock (_lock) {
				_relations.Remove(Find(playerId, id));
				Changed();
				return true;
			}
		}

		private Relation Find(string playerId, long id)
		{
			Relation r = _relations.FirstOrDefault(x => x.id == id && Involves(x, playerId));
			if (r == null) {
				throw new Refusal(404, "no relationship " + id);
			}
			return r;
		}

		/// <summary>A follow is seen by the follower only; a friendship by both.</summary>
		private static bool Involves(Relation r, string playerId)
		{
			return r.from == playerId || (r.to == playerId && r.type == TYPE_FRIEND);
		}

		private JsonObject View(Relation r, string playerId)
		{
			string other = r.from == playerId ? r.to : r.from;
			int status = r.accepted ? STATUS_ACCEPTED : (r.from == playerId ? STATUS_SENT : STATUS_RECEIVED);
			return new JsonObject {
				["id"] = r.id,
				["relatedPlayer"] = Clone(Lookup(other)) ?? new JsonObject { ["id"] = other },
				["type"] = r.type,
				["status"] = status,
				["date"] = r.date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)
			};
		}

		private void Notify(Relation r, string recipient)
		{
			if (Involves(r, recipient)) {
				Publish(recipient, new JsonObject {
					["eventName"] = "RELATIONSHIP_CHANGED",
					["recipient"] = recipient,
					["isPublic"] = false,
					["relationship"] = View(r, recipient)
				});
			}
		}

		#endregion

		#region Scores

		public bool UpdateScore(string board, string playerId, long score, JsonNode detailedScore)
		{
			lock (_lock) {
				if (string.IsNullOrEmpty(board) || string.IsNullOrEmpty(playerId)) {
					throw new Refusal(400, "board or player missing");
				}
				Dictionary<string, JsonObject> scores;
				if (!_boards.TryGetValue(board, out scores)) {
					scores = _boards[board] = new Dictionary<string, JsonObject>();
				}
				// A board keeps each player's best score: updates sent together may arrive in any order.
				JsonObject stored;
				if (!scores.TryGetValue(playerId, out stored) || (long)stored["score"] <= score) {
					scores[playerId] = new JsonObject { ["score"] = score, ["detailedScore"] = Clone(detailedScore) };
				}
				Changed();
				return true;
			}
		}

		/// <summary>The best count scores of a board, ranked from 1.</summary>
		public JsonArray GetLeaderboard(string board, int count)
		{
			lock (_lock) {
				return Ranked(Board(board), count);
			}
		}

		/// <summary>The board's scores of the listed players and of those whose property is in the array, ranked among them.</summary>
		public JsonArray GetFriendsLeaderboard(JsonObject filter)
		{
			lock (_lock) {
				var ids = new HashSet<string>(Strings(filter["playerIds"]));
				string property = Str(filter, "propertyName");
				var values = new HashSet<string>(Strings(filter["array"]));
				if (!string.IsNullOrEmpty(property)) {
					foreach (var p in _players.Values.Where(p => values.Contains(Str(p, property)))) {
						ids.Add(Str(p, "id"));
					}
				}
				return Ranked(Board(Str(filter, "leaderboard")).Where(s => ids.Contains(s.Key)), int.MaxValue);
			}
		}

		/// <summary>The rank a score would have: one more than the number of better scores.</summary>
		public int GetRank(string board, long score)
		{
			lock (_lock) {
				return 1 + Board(board).Count(s => Comparable(Long(s.Value, "score")) > Comparable(score));
			}
		}

		private IEnumerable<KeyValuePair<string, JsonObject>> Board(string board)
		{
			Dictionary<string, JsonObject> scores;
			return board != null && _boards.TryGetValue(board, out scores) ? scores : Enumerable.Empty<KeyValuePair<string, JsonObject>>();
		}

		private JsonArray Ranked(IEnumerable<KeyValuePair<string, JsonObject>> scores, int count)
		{
			var result = new JsonArray();
			int rank = 0;
			foreach (var s in scores.Where(s => !Bool(Lookup(s.Key), "banned")).OrderByDescending(s => Comparable(Long(s.Value, "score"))).Take(count)) {
				result.Add(new JsonObject {
					["score"] = Long(s.Value, "score"),
					["rank"] = ++rank,
					["player"] = Clone(Lookup(s.Key)) ?? new JsonObject { ["id"] = s.Key },
					["detailedScore"] = Clone(s.Value["detailedScore"])
				});
			}
			return result;
		}

		/// <summary>Orders as the game's Score does: a negative score counts from int.MaxValue down.</summary>
		private static long Comparable(long score)
		{
			return score < 0 ? int.MaxValue + score : score;
		}

		#endregion

		#region Parameters, events, sale

		public string GetParams()
		{
			lock (_lock) return _params ?? string.Empty;
		}

		public string GetParamsTimestamp()
		{
			lock (_lock) return _paramsTimestamp.ToString(CultureInfo.InvariantCulture);
		}

		public JsonObject GetCurrentEvent() { lock (_lock) return CurrentOrNext(_events); }

		public JsonObject GetFishingEvent() { lock (_lock) return CurrentOrNext(_fishingEvents); }

		/// <summary>The running sale or the next one; null (no sale) when none is stored.</summary>
		public JsonObject GetCurrentSale() { lock (_lock) return CurrentOrNext(_sales); }

		private static JsonObject CurrentOrNext(List<JsonObject> list)
		{
			DateTime now = DateTime.UtcNow;
			return Clone(list
				.Where(e => ParseDate(Str(e, "endDate")) > now)
				.OrderBy(e => ParseDate(Str(e, "startDate")))
				.FirstOrDefault());
		}

		private static DateTime ParseDate(string date)
		{
			return DateTime.Parse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		#endregion

		#region Roadside shops

		public JsonObject Sell(JsonObject request)
		{
			lock (_lock) {
				JsonObject seller = RequestPlayer(request, "seller");
				JsonObject item = Clone(request["item"] as JsonObject);
				if (item == null) {
					throw new Refusal(400, "item missing");
				}
				Shop shop = ShopOf(Str(seller, "id"), true);
				int box = (int)Long(item, "boxIndex");
				shop.items.RemoveAll(i => Long(i, "boxIndex") == box);
				item["id"] = (_nextId++).ToString(CultureInfo.InvariantCulture);
				item["isSold"] = false;
				item["timedOut"] = false;
				shop.items.Add(item);
				shop.lastSale = DateTime.UtcNow;
				Changed();
				return Clone(item);
			}
		}

		public bool CancelSale(JsonObject request)
		{
			lock (_lock) {
				JsonObject seller = RequestPlayer(request, "seller");
				Shop shop = ShopOf(Str(seller, "id"), false);
				JsonObject item = shop == null ? null : ItemOf(shop, request["item"] as JsonObject);
				if (item == null) {
					return false;
				}
				bool removed = shop.items.Remove(item);
				Changed();
				return removed;
			}
		}

		public JsonArray ListSales(JsonObject player)
		{
			lock (_lock) {
				Shop shop = ShopOf(Str(player, "id"), false);
				var result = new JsonArray();
				if (shop != null) {
					foreach (var item in shop.items.OrderBy(i => Long(i, "boxIndex"))) {
						result.Add(Clone(item));
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Stalls with something for sale that a farm of that level may buy, latest first; with a
		/// state version, only sellers whose state is not newer than it.
		/// </summary>
		public JsonArray ListShops(int farmLevel, int limit, long? stateVersion)
		{
			lock (_lock) {
				var result = new JsonArray();
				var shops = _shops
					.Where(s => !Bool(Lookup(s.Key), "banned"))
					.Where(s => stateVersion == null || Long(Lookup(s.Key), "version") <= stateVersion)
					.Where(s => s.Value.items.Any(i => Buyable(i) && Long(i, "requiredLevel") <= farmLevel))
					.OrderByDescending(s => s.Value.lastSale)
					.Take(limit);
				foreach (var s in shops) {
					result.Add(ShopInfo(s.Key, s.Value));
				}
				return result;
			}
		}

		/// <summary>The player's stall, or null when the player never had one.</summary>
		public JsonObject GetShop(JsonObject player)
		{
			lock (_lock) {
				string id = Str(player, "id");
				Shop shop = ShopOf(id, false);
				return shop == null ? null : ShopInfo(id, shop);
			}
		}

		public bool UpgradeShop(JsonObject info)
		{
			lock (_lock) {
				JsonObject player = RequestPlayer(info, "player");
				Shop shop = ShopOf(Str(player, "id"), true);
				int size = (int)Long(info, "size");
				if (size < shop.size) {
					return false;
				}
				shop.size = size;
				Changed();
				return true;
			}
		}

		/// <summary>Marks the seller's item sold; false when it is gone, sold or timed out.</summary>
		public bool Buy(JsonObject request)
		{
			lock (_lock) {
				JsonObject seller = RequestPlayer(request, "seller");
				JsonObject buyer = RequestPlayer(request, "buyer");
				if (Str(buyer, "id") == Str(seller, "id")) {
					return false;
				}
				Shop shop = ShopOf(Str(seller, "id"), false);
				JsonObject item = shop == null ? null : ItemOf(shop, request["item"] as JsonObject);
				if (item == null || !Buyable(item)) {
					return false;
				}
				item["isSold"] = true;
				Changed();
				return true;
			}
		}

		private static bool Buyable(JsonObject item)
		{
			return !Bool(item, "isSold") && !Bool(item, "timedOut");
		}

		private Shop ShopOf(string playerId, bool create)
		{
			Shop shop;
			if (!_shops.TryGetValue(playerId, out shop) && create) {
				shop = _shops[playerId] = new Shop { id = _nextId++ };
				JsonObject player = Lookup(playerId);
				if (player != null) {
					player["roadsideShopId"] = shop.id.ToString(CultureInfo.InvariantCulture);
				}
				Changed();
			}
			return shop;
		}

		private static JsonObject ItemOf(Shop shop, JsonObject wanted)
		{
			if (wanted == null) {
				return null;
			}
			string id = Str(wanted, "id");
			return string.IsNullOrEmpty(id)
				? shop.items.FirstOrDefault(i => Long(i, "boxIndex") == Long(wanted, "boxIndex"))
				: shop.items.FirstOrDefault(i => Str(i, "id") == id);
		}

		private JsonObject ShopInfo(string playerId, Shop shop)
		{
			var forSale = shop.items.Where(Buyable).OrderBy(i => Long(i, "boxIndex")).ToList();
			JsonObject cover = forSale.FirstOrDefault(i => Bool(i, "isCover")) ?? forSale.FirstOrDefault();
			return new JsonObject {
				["cover"] = Clone(cover),
				["player"] = Clone(Lookup(playerId)) ?? new JsonObject { ["id"] = playerId },
				["size"] = shop.size
			};
		}

		/// <summary>The player a request names; stored on first sight so that others can find the stall.</summary>
		private JsonObject RequestPlayer(JsonObject request, string field)
		{
			JsonObject player = request[field] as JsonObject;
			string id = Str(player, "id");
			if (string.IsNullOrEmpty(id)) {
				throw new Refusal(400, field + " missing");
			}
			if (!_players.ContainsKey(id)) {
				var stored = NewPlayer(id);
				CopyClientFields(player, stored);
				_players[id] = stored;
				Changed();
			}
			return player;
		}

		#endregion

		#region Saved states

		/// <summary>Keeps the player's last uploaded map; answers the new blob's id.</summary>
		public string PutBlob(string playerId, byte[] data)
		{
			lock (_lock) {
				_blobs[playerId] = data;
				Changed();
				return playerId + "-" + (_nextId++).ToString(CultureInfo.InvariantCulture);
			}
		}

		public byte[] GetBlob(string playerId)
		{
			lock (_lock) {
				byte[] data;
				return _blobs.TryGetValue(playerId, out data) ? data : null;
			}
		}

		/// <summary>Stores the cloud copy and answers its checksum (never 0, which means "nothing").</summary>
		public long PutCloud(string playerId, byte[] data)
		{
			lock (_lock) {
				long checksum = Checksum(data);
				_cloud[playerId] = data;
				_cloudChecksums[playerId] = checksum;
				Changed();
				return checksum;
			}
		}

		public byte[] GetCloud(string playerId)
		{
			lock (_lock) {
				byte[] data;
				return _cloud.TryGetValue(playerId, out data) ? data : null;
			}
		}

		/// <summary>The checksum of the last cloud upload; 0 when there is none.</summary>
		public long GetCloudChecksum(string playerId)
		{
			lock (_lock) {
				long checksum;
				return _cloudChecksums.TryGetValue(playerId, out checksum) ? checksum : 0;
			}
		}

		/// <summary>FNV-1a over the bytes, kept positive and non-zero.</summary>
		private static long Checksum(byte[] data)
		{
			ulong hash = 14695981039346656037UL;
			foreach (byte b in data) {
				hash = (hash ^ b) * 1099511628211UL;
			}
			long value = (long)(hash & long.MaxValue);
			return value == 0 ? 1 : value;
		}

		#endregion

		#region Login server

		public JsonObject Register(string username, string email, string password)
		{
			lock (_lock) {
				if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) {
					return AuthRefused("username, email and password are required");
				}
				if (_users.ContainsKey(username)) {
					return AuthRefused("username already taken");
				}
				if (_users.Values.Any(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase))) {
					return AuthRefused("email already registered");
				}
				var user = new User {
					userid = Guid.NewGuid().ToString("N"),
					username = username,
					email = email,
					salt = RandomNumberGenerator.GetBytes(16)
				};
				user.hash = Hash(password, user.salt);
				_users[username] = user;
				Changed();
				return AuthAccepted(user, "registered");
			}
		}

		public JsonObject Authenticate(string username, string email, string password)
		{
			lock (_lock) {
				User user = !string.IsNullOrEmpty(email)
					? _users.Values.FirstOrDefault(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase))
					: (username != null && _users.ContainsKey(username) ? _users[username] : null);
				if (user == null || password == null || !CryptographicOperations.FixedTimeEquals(user.hash, Hash(password, user.salt))) {
					return AuthRefused("wrong username or password");
				}
				return AuthAccepted(user, "authenticated");
			}
		}

		public static JsonObject AuthRefused(string message)
		{
			return new JsonObject { ["success"] = 0, ["message"] = message, ["data"] = null };
		}

		private static JsonObject AuthAccepted(User user, string message)
		{
			return new JsonObject { ["success"] = 1, ["message"] = message, ["data"] = new JsonObject { ["userid"] = user.userid } };
		}

		private static byte[] Hash(string password, byte[] salt)
		{
			return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 10000, HashAlgorithmName.SHA256, 32);
		}

		#endregion

		#region Messaging (Pub/Sub)

		/// <summary>False when the subscription already exists (the client takes 409 as success).</summary>
		public bool CreateSubscription(string name, string topic)
		{
			lock (_lock) {
				if (_subscriptions.ContainsKey(name)) {
					return false;
				}
				_subscriptions[name] = new Subscription { topic = topic };
				return true;
			}
		}

		public bool DeleteSubscription(string name)
		{
			lock (_lock) {
				bool removed = _subscriptions.Remove(name);
				Monitor.PulseAll(_lock);
				return removed;
			}
		}

		/// <summary>
		/// Up to max waiting messages, as Pub/Sub's pull answers them; when none wait it holds the
		/// call for up to wait (a long poll), so a polling client does not spin. Null for an unknown
		/// subscription.
		/// </summary>
		public JsonObject Pull(string name, int max, TimeSpan wait)
		{
			lock (_lock) {
				DateTime until = DateTime.UtcNow + wait;
				Subscription sub;
				while (_subscriptions.TryGetValue(name, out sub) && sub.pending.Count == 0 && !_closed) {
					TimeSpan left = until - DateTime.UtcNow;
					if (left <= TimeSpan.Zero) {
						break;
					}
					Monitor.Wait(_lock, left);
				}
				if (!_subscriptions.TryGetValue(name, out sub)) {
					return null;
				}
				var result = new JsonObject();
				if (sub.pending.Count > 0) {
					var received = new JsonArray();
					while (sub.pending.Count > 0 && received.Count < Math.Max(max, 1)) {
						JsonObject msg = sub.pending.Dequeue();
						sub.outstanding.Add(Str(msg, "ackId"));
						received.Add(msg);
					}
					result["receivedMessages"] = received;
				}
				return result;
			}
		}

		public bool Acknowledge(string name, IEnumerable<string> ackIds)
		{
			lock (_lock) {
				Subscription sub;
				if (!_subscriptions.TryGetValue(name, out sub)) {
					return false;
				}
				foreach (string id in ackIds) {
					sub.outstanding.Remove(id);
				}
				return true;
			}
		}

		/// <summary>Lets waiting pulls return at shutdown.</summary>
		public void Close()
		{
			lock (_lock) {
				_closed = true;
				Monitor.PulseAll(_lock);
			}
		}

		/// <summary>
		/// Puts a backend event on the player's topics (Pub/Sub's bf-{playerId}, the messaging topic
		/// {app id}-{playerId}), one copy per subscription; the event carries its publish time.
		/// </summary>
		private void Publish(string playerId, JsonObject backendEvent)
		{
			string suffix = "-" + playerId;
			string time = DateTime.UtcNow.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
			backendEvent["publishTime"] = time;
			string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(backendEvent.ToJsonString()));
			foreach (var sub in _subscriptions.Values.Where(s => s.topic != null && s.topic.Contains("/topics/") && s.topic.EndsWith(suffix, StringComparison.Ordinal))) {
				string id = (_nextId++).ToString(CultureInfo.InvariantCulture);
				sub.pending.Enqueue(new JsonObject {
					["ackId"] = "ack-" + id,
					["message"] = new JsonObject { ["data"] = data, ["messageId"] = id, ["publishTime"] = time }
				});
			}
			Monitor.PulseAll(_lock);
		}

		#endregion

		#region Kept in a file

		/// <summary>Writes what the servers keep (not the subscriptions) to the file, through a temporary file.</summary>
		private void Changed()
		{
			if (_file == null) {
				return;
			}
			var state = new JsonObject {
				["players"] = Map(_players, p => Clone(p)),
				["stats"] = Map(_stats, p => Clone(p)),
				["sessions"] = Map(_sessions, s => s),
				["relations"] = List(_relations.Select(r => new JsonObject {
					["id"] = r.id, ["from"] = r.from, ["to"] = r.to, ["type"] = r.type, ["accepted"] = r.accepted, ["date"] = r.date
				})),
				["boards"] = Map(_boards, b => Map(b, p => Clone(p))),
				["shops"] = Map(_shops, s => new JsonObject {
					["id"] = s.id, ["size"] = s.size, ["lastSale"] = s.lastSale, ["items"] = List(s.items.Select(Clone))
				}),
				["blobs"] = Map(_blobs, b => Convert.ToBase64String(b)),
				["cloud"] = Map(_cloud, b => Convert.ToBase64String(b)),
				["cloudChecksums"] = Map(_cloudChecksums, c => c),
				["events"] = List(_events.Select(Clone)),
				["fishingEvents"] = List(_fishingEvents.Select(Clone)),
				["sales"] = List(_sales.Select(Clone)),
				["codes"] = Map(_codes, c => c),
				["redeemed"] = List(_redeemed.Select(r => JsonValue.Create(r))),
				["reports"] = List(_reports.Select(Clone)),
				["errors"] = List(_errors.Select(Clone)),
				["users"] = Map(_users, u => new JsonObject {
					["userid"] = u.userid, ["username"] = u.username, ["email"] = u.email,
					["salt"] = Convert.ToBase64String(u.salt), ["hash"] = Convert.ToBase64String(u.hash)
				}),
				["params"] = _params,
				["paramsTimestamp"] = _paramsTimestamp,
				["nextId"] = _nextId
			};
			string temporary = _file + ".tmp";
			File.WriteAllText(temporary, state.ToJsonString());
			File.Move(temporary, _file, true);
		}

		/// <summary>Takes back what Changed wrote.</summary>
		private void Load(JsonObject state)
		{
			foreach (var p in Entries(state, "players")) _players[p.Key] = Clone(p.Value.AsObject());
			foreach (var p in Entries(state, "stats")) _stats[p.Key] = Clone(p.Value.AsObject());
			foreach (var p in Entries(state, "sessions")) _sessions[p.Key] = (string)p.Value;
			foreach (JsonObject r in Items(state, "relations")) {
				_relations.Add(new Relation {
					id = (long)r["id"], from = (string)r["from"], to = (string)r["to"], type = (int)r["type"],
					accepted = (bool)r["accepted"], date = r["date"].GetValue<DateTime>()
				});
			}
			foreach (var b in Entries(state, "boards")) {
				_boards[b.Key] = Entries(b.Value.AsObject()).ToDictionary(p => p.Key, p => Clone(p.Value.AsObject()));
			}
			foreach (var s in Entries(state, "shops")) {
				var shop = new Shop { id = (long)s.Value["id"], size = (int)s.Value["size"], lastSale = s.Value["lastSale"].GetValue<DateTime>() };
				shop.items.AddRange(Items(s.Value.AsObject(), "items").Select(i => Clone(i.AsObject())));
				_shops[s.Key] = shop;
			}
			foreach (var b in Entries(state, "blobs")) _blobs[b.Key] = Convert.FromBase64String((string)b.Value);
			foreach (var b in Entries(state, "cloud")) _cloud[b.Key] = Convert.FromBase64String((string)b.Value);
			foreach (var c in Entries(state, "cloudChecksums")) _cloudChecksums[c.Key] = (long)c.Value;
			_events.AddRange(Items(state, "events").Select(e => Clone(e.AsObject())));
			_fishingEvents.AddRange(Items(state, "fishingEvents").Select(e => Clone(e.AsObject())));
			_sales.AddRange(Items(state, "sales").Select(e => Clone(e.AsObject())));
			foreach (var c in Entries(state, "codes")) _codes[c.Key] = (string)c.Value;
			_redeemed.UnionWith(Strings(state["redeemed"]));
			_reports.AddRange(Items(state, "reports").Select(e => Clone(e.AsObject())));
			_errors.AddRange(Items(state, "errors").Select(e => Clone(e.AsObject())));
			foreach (var u in Entries(state, "users")) {
				_users[u.Key] = new User {
					userid = Str(u.Value.AsObject(), "userid"), username = Str(u.Value.AsObject(), "username"), email = Str(u.Value.AsObject(), "email"),
					salt = Convert.FromBase64String(Str(u.Value.AsObject(), "salt")), hash = Convert.FromBase64String(Str(u.Value.AsObject(), "hash"))
				};
			}
			_params = Str(state, "params");
			_paramsTimestamp = Long(state, "paramsTimestamp");
			_nextId = Math.Max(1, Long(state, "nextId"));
		}

		private static JsonObject Map<T>(IEnumerable<KeyValuePair<string, T>> entries, Func<T, JsonNode> value)
		{
			var map = new JsonObject();
			foreach (var entry in entries) {
				map[entry.Key] = value(entry.Value);
			}
			return map;
		}

		private static JsonArray List(IEnumerable<JsonNode> items)
		{
			return new JsonArray(items.ToArray());
		}

		private static IEnumerable<KeyValuePair<string, JsonNode>> Entries(JsonObject o, string key = null)
		{
			JsonObject map = key == null ? o : o[key] as JsonObject;
			return map == null ? Enumerable.Empty<KeyValuePair<string, JsonNode>>() : map.ToList();
		}

		private static IEnumerable<JsonNode> Items(JsonObject o, string key)
		{
			return o[key] is JsonArray array ? array.Where(n => n != null).ToList() : new List<JsonNode>();
		}

		#endregion

		#region JSON helpers

		private JsonObject NewPlayer(string id)
		{
			return new JsonObject {
				["id"] = id, ["roadsideShopId"] = null, ["likes"] = 0L, ["banned"] = false, ["modified"] = false
			};
		}

		/// <summary>Copies what a client may set; the engine's sprite and derived properties are not data.</summary>
		private static void CopyClientFields(JsonObject from, JsonObject to)
		{
			foreach (var pair in from) {
				if (Array.IndexOf(SERVER_OWNED, pair.Key) < 0 && pair.Key != "avatar" && pair.Key != "roadsideShopIdLong") {
					to[pair.Key] = Clone(pair.Value);
				}
			}
		}

		private JsonObject Lookup(string playerId)
		{
			JsonObject player;
			return playerId != null && _players.TryGetValue(playerId, out player) ? player : null;
		}

		/// <summary>The player id a tag stands for (the tag is the id's 16 bytes in URL-safe base64); null if it is no tag.</summary>
		private static string TagToId(string tag)
		{
			if (string.IsNullOrEmpty(tag)) {
				return null;
			}
			try {
				string b64 = tag.Replace('_', '/').Replace('-', '+');
				b64 += new string('=', (4 - b64.Length % 4) % 4);
				string hex = Convert.ToHexString(Convert.FromBase64String(b64)).ToLowerInvariant();
				if (hex.Length < 21) {
					return null;
				}
				return string.Format("{0}-{1}-{2}-{3}-{4}", hex.Substring(0, 8), hex.Substring(8, 4), hex.Substring(12, 4), hex.Substring(16, 4), hex.Substring(20));
			} catch (FormatException) {
				return null;
			}
		}

		private static T Clone<T>(T node) where T : JsonNode
		{
			return (T)node?.DeepClone();
		}

		internal static string Str(JsonObject o, string key)
		{
			JsonNode node = o == null ? null : o[key];
			if (node == null) {
				return null;
			}
			return node.GetValueKind() == System.Text.Json.JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
		}

		internal static long Long(JsonObject o, string key)
		{
			string s = Str(o, key);
			long value;
			return s != null && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		private static bool Bool(JsonObject o, string key)
		{
			JsonNode node = o == null ? null : o[key];
			return node != null && node.GetValueKind() == System.Text.Json.JsonValueKind.True;
		}

		internal static List<string> Strings(JsonNode node)
		{
			var list = new List<string>();
			if (node is JsonArray array) {
				foreach (JsonNode n in array) {
					if (n != null) {
						list.Add(n.GetValueKind() == System.Text.Json.JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString());
					}
				}
			}
			return list;
		}

		#endregion
	}
}
