/*
 * Wraps every call the game makes to its remote backend: player sessions, social relationships,
 * leaderboards, the roadside shop, live events and saved-game uploads and downloads. Each public
 * method builds an endpoint URL with BackendURLBuilder, picks a request type and hands it to a
 * single RestClient, with a parser that turns the response bytes into the callback's value. The
 * host is the backend app id plus a domain suffix. Awake sets the primary suffix, and
 * InitializeServerConnection may switch to the secondary one after a failed probe. Awake must run
 * before any URL is built, because the builder reads the static instance's host name. Push events
 * from CloudMessagingClient are turned into GameEvent triggers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class Backend : LazyMonoBehaviour
{
	/// <summary>
	/// JSON API endpoints live under this path; BackendURLBuilder uses it by default.
	/// </summary>
	private static readonly string API_URL_TEMPLATE = "https://{0}/_ah/api/backend/v1/";

	/// <summary>
	/// Plain servlet endpoints (time, upload, blobstore, cloudstore) sit at the host root and are
	/// built with BackendURLBuilder(false).
	/// </summary>
	private static readonly string SERVLET_URL_TEMPLATE = "https://{0}/";

	private static readonly string[] SCOPES = new string[1] { "https://www.googleapis.com/auth/userinfo.email" };

	private const string PRIMARY_DOMAIN = ".game-backend.example";

	private const string SECONDARY_DOMAIN = ".appspot.com";

	private const string DEBUG_INSTANCE_PREFIX = "2-dot-";

	/// <summary>
	/// Domain suffix appended to backendAppId to form hostName. It starts as PRIMARY_DOMAIN and
	/// becomes SECONDARY_DOMAIN only when the connection probe fails while the device still reports
	/// reachability.
	/// </summary>
	private string _domain;

	private string _dataPath;

	private RestClient _restClient;

	/// <summary>
	/// Once true, InitializeServerConnection skips the probe and keeps whatever domain it chose.
	/// </summary>
	private bool _connectionChecked;

	public static Backend instance
	{
		get;
		private set;
	}

	/// <summary>
	/// The debug build and the release build talk to different backend apps.
	/// </summary>
	public static string backendAppId => (!Utils.DEBUG_MODE) ? "YOUR_BACKEND_APP_ID" : "YOUR_BACKEND_DEV_APP_ID";

	private string hostName => backendAppId + _domain;

	public bool usingPrimaryDomain => _domain == PRIMARY_DOMAIN;

	public bool connectionChecked => _connectionChecked;

	protected override void Awake()
	{
		// A newer component replaces the static instance; only the older component is destroyed,
		// not its GameObject.
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(instance);
		}
		instance = this;
		_domain = PRIMARY_DOMAIN;
		_dataPath = Utils.GetSafePersistentDataPath();
		object messagingClient = CloudMessagingClient.instance;
		// Unsubscribed in OnDestroy, so each live component handles pushed events exactly once.
		CloudMessagingClient.eventHandler += PubSubEventHandler;
		_restClient = new RestClient(new BackendCredentialProvider(SCOPES));
		base.Awake();
	}

	public void InitializeConnection(Action callback)
	{
		StartCoroutine(InitializeServerConnection(callback));
	}

	/// <summary>
	/// Sends a HEAD probe to the servlet "time" endpoint. On success the primary domain is kept. On
	/// error while the network is still reachable, the secondary domain is used. If the device went
	/// offline meanwhile, nothing is marked checked, so a later call probes again. When the device
	/// is offline up front, the probe is skipped and the current domain stays. The callback runs in
	/// every case, after the domain decision.
	/// </summary>
	public IEnumerator InitializeServerConnection(Action callback)
	{
		if (!_connectionChecked && Application.internetReachability != NetworkReachability.NotReachable)
		{
			string url = new BackendURLBuilder(false).Build("time");
			RestClient.SimpleRequest request = new RestClient.SimpleRequest(url, "HEAD", true);
			request.errorHandler = delegate(UnityWebRequest r)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					_domain = SECONDARY_DOMAIN;
					_connectionChecked = true;
				}
				return true;
			};
			yield return _restClient.Execute<int>(request, delegate
			{
				_domain = PRIMARY_DOMAIN;
				_connectionChecked = true;
			}, null).coroutine;
		}
		Debug.LogFormat("Using domain {0}", new object[1]
		{
			hostName
		});
		if (callback != null)
		{
			callback();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		CloudMessagingClient.eventHandler -= PubSubEventHandler;
		// Only the current singleton shuts down the shared messaging client; a replaced duplicate
		// leaves it running for the new instance.
		if (instance == this)
		{
			CloudMessagingClient.instance.Shutdown();
		}
		_restClient.Shutdown();
	}

	/// <summary>
	/// The event name is trimmed and must match a GameEvent.Type member name exactly, case
	/// included. A parse failure is logged and swallowed. An exception thrown by a handler inside
	/// Events.Trigger is caught here too and is also reported as an unknown event type.
	/// </summary>
	private void PubSubEventHandler(BackendEvent ev)
	{
		try
		{
			GameEvent.Type type = (GameEvent.Type)Enum.Parse(typeof(GameEvent.Type), ev.eventName.Trim());
			Events.Trigger(type, ev);
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
			Debug.LogWarningFormat("Unknown event type {0}", new object[1]
			{
				ev.eventName
			});
		}
	}

	/// <summary>
	/// True while the RestClient still holds a write request that has not completed.
	/// </summary>
	public bool HasUnsavedState()
	{
		return _restClient.HasPendingWriteRequest();
	}

	public PendingRestRequest StartSession(Player player, Action<Player> callback)
	{
		return Execute("startSession", callback, player);
	}

	public void UpdatePlayer(Player player, Action<Player> callback)
	{
		Execute("updatePlayer", callback, player);
	}

	public void UpdatePlayerWithStats(Player player, PlayerStats stats, Action<Player> callback)
	{
		PlayerUpdate body = new PlayerUpdate
		{
			player = player,
			stats = stats
		};
		Execute("updatePlayerWithStats", callback, body);
	}

	public void ReportPlayer(Player player, int reason, Action<bool> callback)
	{
		Execute("reportPlayer", callback, new ReportPlayerRequest
		{
			player = player,
			reason = reason
		});
	}

	public void ReportError(string error)
	{
		// Fire-and-forget; the empty callback discards the server's reply.
		Execute("reportError", delegate(bool result)
		{
		}, new ErrorReport
		{
			playerId = GameController.playerManager.playerId,
			error = error
		});
	}

	public void LikePlayer(Player player, Action<bool> callback)
	{
		// No body, so ExecuteURL sends a SimpleRequest with POST and playerId travels in the URL
		// arguments.
		Execute("like", callback, null, "POST", new Dictionary<string, string>
		{
			{
				"playerId",
				player.id
			}
		});
	}

	public void GetMostLikedPlayers(Action<List<Player>> callback)
	{
		Execute("getMostLikedPlayers", callback, null);
	}

	public void GetMedalRanking(Action<List<Player>> callback)
	{
		Execute("getMedalRanking", callback, null);
	}

	public void GetGlobalLeaderboard(Action<List<Player>> callback)
	{
		Execute("getGlobalLeaderboard", callback, null);
	}

	public void SelectPlayersBySocialId(string[] socialIds, Action<Player[]> callback)
	{
		// The projection limits the returned Player objects to the name property.
		SelectPlayers(socialIds, "socialId", new string[1]
		{
			"name"
		}, callback);
	}

	public void GetFacebookFriends(string[] facebookIds, Action<Player[]> callback)
	{
		SelectPlayers(facebookIds, "facebookId", null, callback);
	}

	/// <summary>
	/// Relationship type 0 is a follow and type 1 is a friendship; AddRelationship uses the same
	/// codes.
	/// </summary>
	public PendingRestRequest GetFollowedPlayers(Action<List<PlayerRelationship>> callback)
	{
		return GetRelationships(0, callback);
	}

	public PendingRestRequest GetFriends(Action<List<PlayerRelationship>> callback)
	{
		return GetRelationships(1, callback);
	}

	public PendingRestRequest GetAllRelationships(Action<List<PlayerRelationship>> callback)
	{
		return Execute("getAllRelationships", callback, null, new Dictionary<string, string>
		{
			{
				"playerId",
				GameController.playerManager.playerId
			}
		});
	}

	private PendingRestRequest GetRelationships(int type, Action<List<PlayerRelationship>> callback)
	{
		return Execute("getRelationships", callback, null, new Dictionary<string, string>
		{
			{
				"playerId",
				GameController.playerManager.playerId
			},
			{
				"type",
				type.ToString()
			}
		});
	}

	public PendingRestRequest Follow(string relatedPlayerId, Action<PlayerRelationship> callback)
	{
		return AddRelationship(relatedPlayerId, 0, callback);
	}

	public PendingRestRequest SendFriendRequest(string relatedPlayerId, Action<PlayerRelationship> callback)
	{
		return AddRelationship(relatedPlayerId, 1, callback);
	}

	public PendingRestRequest AcceptFriendRequest(long relationId, Action<PlayerRelationship> callback)
	{
		PendingRestRequest pendingRestRequest = Execute("acceptRelationship", callback, null, "POST", new Dictionary<string, string>
		{
			{
				"playerId",
				GameController.playerManager.playerId
			},
			{
				"id",
				relationId.ToString()
			}
		});
		pendingRestRequest.request.IgnoreResponseCodes(404);
		return pendingRestRequest;
	}

	private PendingRestRequest AddRelationship(string relatedPlayerId, int type, Action<PlayerRelationship> callback)
	{
		return Execute("addRelationship", callback, null, "POST", new Dictionary<string, string>
		{
			{
				"playerId",
				GameController.playerManager.playerId
			},
			{
				"relatedPlayerId",
				relatedPlayerId
			},
			{
				"type",
				type.ToString()
			}
		});
	}

	public PendingRestRequest RemoveRelationship(long relationId, Action<bool> callback)
	{
		PendingRestRequest pendingRestRequest = Execute("removeRelationship", callback, null, "POST", new Dictionary<string, string>
		{
			{
				"playerId",
				GameController.playerManager.playerId
			},
			{
				"id",
				relationId.ToString()
			}
		});
		pendingRestRequest.request.IgnoreResponseCodes(404);
		return pendingRestRequest;
	}

	public void SelectPlayers(string[] data, string propertyName, string[] projection, Action<Player[]> callback)
	{
		Execute("selectPlayers", callback, new InFilter
		{
			array = data,
			propertyName = propertyName,
			projection = projection
		});
	}

	public PendingRestRequest FindPlayerByTag(string tag, Action<Player> callback)
	{
		PendingRestRequest pendingRestRequest = FindPlayer("tag", tag, callback);
		pendingRestRequest.request.IgnoreResponseCodes(404);
		return pendingRestRequest;
	}

	public PendingRestRequest FindPlayer(string propertyName, string value, Action<Player> callback)
	{
		return Execute("findPlayer", callback, new InFilter
		{
			array = new string[1]
			{
				value
			},
			propertyName = propertyName
		});
	}

	public PendingRestRequest RecoverPlayer(string recoveryCode, Action<Player> callback)
	{
		// The code is wrapped in an explicit object[] because a lone string after body would bind
		// to the httpMethod parameter under C# overload resolution. The "POST" therefore selects
		// the params overload, and the code becomes a positional URL argument.
		return Execute("recoverPlayer", callback, null, "POST", new object[1]
		{
			recoveryCode
		});
	}

	public void GetTopScores(string leaderboard, int scoreCount, Action<List<Score>> callback)
	{
		Execute("getLeaderboard", callback, null, new Dictionary<string, string>
		{
			{
				"boardId",
				leaderboard
			},
			{
				"count",
				scoreCount.ToString()
			}
		});
	}

	public void GetFriendsScores(string leaderboard, string[] playerIds, string joinProperty, string[] propertyValues, Action<List<Score>> callback)
	{
		Execute("getFriendsLeaderboardCombined", callback, new LeaderboardFilter
		{
			leaderboard = leaderboard,
			playerIds = playerIds,
			array = propertyValues,
			propertyName = joinProperty
		});
	}

	public void GetRank(string leaderboard, int score, Action<int> callback)
	{
		Execute("getRank", callback, null, new Dictionary<string, string>
		{
			{
				"boardId",
				leaderboard
			},
			{
				"score",
				score.ToString()
			}
		});
	}

	[Obsolete("Method is deprecated, please use UpdateMyScore(ScoreUpdate update, Action<bool> callback) instead.")]
	public void UpdateMyScore(string leaderboard, int score, Action<bool> callback)
	{
		Player player = GameController.playerManager.player;
		Dictionary<string, string> args = new Dictionary<string, string>
		{
			{
				"boardId",
				leaderboard
			},
			{
				"playerId",
				player.id
			},
			{
				"score",
				score.ToString()
			}
		};
		// Builds the URL directly because no body is sent; ExecuteURL then issues a SimpleRequest
		// with PUT.
		ExecuteURL(new BackendURLBuilder().Build("updateScore", args), callback, null, "PUT");
	}

	public void UpdateMyScore(ScoreUpdate update, Action<bool> callback)
	{
		Player player = GameController.playerManager.player;
		// Overwrites any playerId the caller set on the update with the local player's id,
		// mutating the passed object.
		update.playerId = player.id;
		Execute("updateScore2", callback, update, "PUT");
	}

	public void GetGameParameters(Action<string> callback)
	{
		Execute("getParams", callback, null);
	}

	public void GetGameParametersTimestamp(Action<string> callback)
	{
		Execute("getParamsTimestamp", callback, null);
	}

	public void GetCurrentEvent(Action<GlobalEventInfo> callback)
	{
		Execute("getCurrentEvent", callback, null);
	}

	public void GetFishingEvent(Action<GlobalEventInfo> callback)
	{
		Execute("getFishingEvent", callback, null);
	}

	public void GetCurrentSale(Action<IAPSaleInfo> callback)
	{
		Execute("getCurrentSale", callback, null);
	}

	/// <summary>
	/// Unlike the JSON endpoints, the time servlet returns the number as plain text, so ParseLong
	/// is used instead of Deserializer.
	/// </summary>
	public PendingRestRequest GetCurrentTime(Action<long> callback)
	{
		string url = new BackendURLBuilder(false).Build("time");
		return _restClient.Execute(new RestClient.SimpleRequest(url, "GET", false), callback, ParseLong);
	}

	/// <summary>
	/// Expects the whole body to be decimal digits, for example "1234" gives 1234. Any other text
	/// makes long.Parse throw.
	/// </summary>
	private long ParseLong(byte[] response)
	{
		string @string = Encoding.UTF8.GetString(response);
		return long.Parse(@string);
	}

	public void Sell(RoadShopItem product, Action<RoadShopItem> callback)
	{
		RoadsideShopRequest body = new RoadsideShopRequest(GameController.playerManager.player, product);
		Execute("sell", callback, body);
	}

	public void CancelSale(RoadShopItem item, Action<bool> callback)
	{
		RoadsideShopRequest body = new RoadsideShopRequest(GameController.playerManager.player, item);
		Execute("cancelSale", callback, body);
	}

	public void ListSales(Action<List<RoadShopItem>> callback, Player player = null)
	{
		// Defaults to the local player's own sales.
		if (player == null)
		{
			player = GameController.playerManager.player;
		}
		Execute("listSales", callback, player);
	}

	[Obsolete("Method is deprecated, please use ListCompatibleAds(int farmLevel, int limit, Action<List<RoadsideShopInfo>> callback) instead.")]
	public PendingRestRequest ListAds(int farmLevel, int limit, Action<List<RoadsideShopInfo>> callback)
	{
		// farmLevel and limit become positional URL arguments in that order; ListCompatibleAds
		// adds the current state version as a third.
		return Execute("listShops", callback, null, farmLevel, limit);
	}

	public PendingRestRequest ListCompatibleAds(int farmLevel, int limit, Action<List<RoadsideShopInfo>> callback)
	{
		int currentStateVersion = Utils.GetCurrentStateVersion();
		return Execute("listShopsWithVersion", callback, null, farmLevel, limit, currentStateVersion);
	}

	public PendingRestRequest GetShop(Player player, Action<RoadsideShopInfo> callback)
	{
		return Execute("getShop", callback, player);
	}

	public void UpgradeShop(RoadsideShopInfo shop, Action<bool> callback)
	{
		Execute("upgradeShop", callback, shop);
	}

	public void Subscribe(string publisherId, Action callback)
	{
		CloudMessagingClient.instance.Subscribe(GameController.playerManager.player.id, publisherId, callback);
	}

	public void Unsubscribe(string publisherId)
	{
		CloudMessagingClient.instance.Unsubscribe(GameController.playerManager.player.id, publisherId);
	}

	public bool IsSubscribedTo(string publisherId)
	{
		return CloudMessagingClient.instance.IsSubscribed(publisherId);
	}

	public void Buy(Player seller, RoadShopItem item, Action<bool> callback)
	{
		Execute("buy", callback, new BuyRequest(GameController.playerManager.player, seller, item));
	}

	public void RedeemCode(string code, Action<string> callback)
	{
		Execute("redeemCode", callback, null, "POST", new Dictionary<string, string>
		{
			{
				"playerId",
				GameController.playerManager.playerId
			},
			{
				"code",
				code
			}
		});
	}

	public void SaveState(string fileName, Action<string> callback)
	{
		// The path is relative to the persistent data directory. The file is read only when the
		// upload starts, after the upload link arrives, not at the time of this call.
		SaveState(() => File.ReadAllBytes(_dataPath + "/" + fileName), callback);
	}

	public void SaveState(Func<byte[]> fileReader, Action<string> callback)
	{
		// Two requests in sequence: fetch a one-off upload link for the local player, then send
		// the bytes as a multipart upload to that link. The callback gets the string result from
		// the upload's JSON reply; it never fires if the link request fails.
		GetUploadLink(delegate(string link)
		{
			Debug.Log("Upload URL returned: " + link);
			_restClient.Execute(new RestClient.MultipartFileUpload(link, fileReader), callback, Deserializer<string>);
		});
	}

	private void GetUploadLink(Action<string> callback)
	{
		string url = new BackendURLBuilder(false).Build("upload", GameController.playerManager.player.id);
		_restClient.Execute(new RestClient.SimpleRequest(url, "GET", true), callback, Deserializer<string>);
	}

	public PendingRestRequest ReadState(string playerId, string fileName, Action callback)
	{
		string url = new BackendURLBuilder(false).Build("blobstore", playerId);
		string targetPath = _dataPath + "/" + fileName;
		// The parser writes the downloaded bytes to the target file, replacing any existing file,
		// and returns a dummy 0. The callback ignores that value and just signals completion.
		return _restClient.Execute(new RestClient.SimpleRequest(url, "GET", true), delegate
		{
			callback();
		}, delegate(byte[] data)
		{
			File.WriteAllBytes(targetPath, data);
			return 0;
		});
	}

	public PendingRestRequest DownloadCloudState(string playerId, Action<byte[]> callback)
	{
		string url = new BackendURLBuilder(false).Build("cloudstore", playerId);
		// The identity parser hands the raw response bytes to the callback unchanged.
		return _restClient.Execute(new RestClient.SimpleRequest(url, "GET", true), callback, (byte[] data) => data);
	}

	public PendingRestRequest GetLatestStateChecksum(string playerId, Action<long> callback)
	{
		// Adds "checksum" as a further path segment after the player id on the same cloudstore
		// endpoint.
		string url = new BackendURLBuilder(false).Build("cloudstore", playerId, "checksum");
		return _restClient.Execute(new RestClient.SimpleRequest(url, "GET", true), callback, ParseLong);
	}

	public PendingRestRequest UploadCloudState(string playerId, byte[] bytes, Action<long> callback)
	{
		string url = new BackendURLBuilder(false).Build("cloudstore", playerId);
		// The server answers the upload with a plain-text number, parsed by ParseLong.
		return _restClient.Execute(new RestClient.FileUpload(url, () => bytes), callback, ParseLong);
	}

	public void CancelRequest(Coroutine request)
	{
		// Null is accepted so callers can cancel a request that never started.
		if (request != null)
		{
			StopCoroutine(request);
		}
	}

	/// <summary>
	/// Backend JSON replies wrap the payload in a result field; only that field is returned, so a
	/// reply without it yields default(T).
	/// </summary>
	private T Deserializer<T>(byte[] data)
	{
		string json = Encoding.UTF8.GetString(data);
		RestResponse<T> restResponse = Utils.FromJson<RestResponse<T>>(json);
		return restResponse.result;
	}

	/// <summary>
	/// The four overloads differ in two ways: positional object arguments versus named Dictionary
	/// arguments, and whether an explicit HTTP verb is given. Without a verb, ExecuteURL chooses
	/// the verb from whether a body is present.
	/// </summary>
	private PendingRestRequest Execute<T>(string method, Action<T> callback, object body, params object[] args)
	{
		string url = new BackendURLBuilder().Build(method, args);
		return ExecuteURL(url, callback, body);
	}

	private PendingRestRequest Execute<T>(string method, Action<T> callback, object body, Dictionary<string, string> args)
	{
		string url = new BackendURLBuilder().Build(method, args);
		return ExecuteURL(url, callback, body);
	}

	private PendingRestRequest Execute<T>(string method, Action<T> callback, object body, string httpMethod, params object[] args)
	{
		string url = new BackendURLBuilder().Build(method, args);
		return ExecuteURL(url, callback, body, httpMethod);
	}

	private PendingRestRequest Execute<T>(string method, Action<T> callback, object body, string httpMethod, Dictionary<string, string> args)
	{
		string url = new BackendURLBuilder().Build(method, args);
		return ExecuteURL(url, callback, body, httpMethod);
	}

	/// <summary>
	/// With a body, a JSON request is sent, defaulting to POST. Without one, a SimpleRequest is
	/// sent, defaulting to GET. An explicit httpMethod overrides either default, as the PUT calls
	/// show. Every response goes through Deserializer&lt;T&gt;.
	/// </summary>
	private PendingRestRequest ExecuteURL<T>(string url, Action<T> callback, object body, string httpMethod = null)
	{
		RestClient.RestRequest request = (body != null) ? ((RestClient.RestRequest)new RestClient.JsonRequest(url, body, httpMethod ?? "POST")) : ((RestClient.RestRequest)new RestClient.SimpleRequest(url, httpMethod ?? "GET", true));
		return _restClient.Execute(request, callback, Deserializer<T>);
	}

	private class BackendURLBuilder : URLBuilder
	{
		/// <summary>
		/// The host name is read from the static instance at construction, so a URL built after the
		/// connection check uses the domain chosen there.
		/// </summary>
		public BackendURLBuilder(bool isApiRequest = true)
			: base(string.Format(isApiRequest ? API_URL_TEMPLATE : SERVLET_URL_TEMPLATE, instance.hostName))
		{
		}
	}
}
