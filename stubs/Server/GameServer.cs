// Stand-in of the game's servers: one local HTTP server answering the backend API and servlets, the login server, the token endpoint and Pub/Sub, routed by path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
	/// <summary>
	/// The game's servers on 127.0.0.1. The host maps every name in Hosts to this port; the Host
	/// header is not relied on, each service is told apart by its path.
	/// </summary>
	public sealed class GameServer : IDisposable
	{
		private const string API_PREFIX = "/_ah/api/backend/v1/";

		/// <summary>How long a pull with nothing to deliver is held open (Pub/Sub's long poll).</summary>
		private static readonly TimeSpan PULL_WAIT = TimeSpan.FromSeconds(10);

		private static readonly string[] HOSTS = {
			"YOUR_BACKEND_APP_ID.game-backend.example",
			"YOUR_BACKEND_APP_ID.appspot.com",
			"YOUR_BACKEND_DEV_APP_ID.game-backend.example",
			"YOUR_BACKEND_DEV_APP_ID.appspot.com",
			"kernel.syranor.de",
			"kernel-dev.syranor.de",
			"www.googleapis.com",
			"pubsub.googleapis.com"
		};

		private readonly TcpListener _listener;

		private GameServer(TcpListener listener, ServerStore store)
		{
			_listener = listener;
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Store = store;
		}

		/// <summary>The host names the scripts call that this server answers.</summary>
		public static IEnumerable<string> Hosts => HOSTS;

		public int Port { get; }

		/// <summary>The login server's shared secret; the client signs with the same placeholder.</summary>
		public string SyranorSecret { get; set; } = "SYRANOR_SECRET_PLACEHOLDER";

		/// <summary>How far the time servlet's clock is from this machine's (a test may move it).</summary>
		public TimeSpan ClockOffset { get; set; }

		/// <summary>What the servers keep; a host or test may also publish params, events, a sale or codes here.</summary>
		public ServerStore Store { get; }

		/// <summary>Starts a server on a free port of 127.0.0.1; with a folder, what it keeps is kept in that folder's file.</summary>
		public static GameServer Start(string folder = null)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var server = new GameServer(listener, new ServerStore(folder));
			Task.Run(server.AcceptLoop);
			return server;
		}

		public void Dispose()
		{
			Store.Close();
			_listener.Stop();
		}

		private async Task AcceptLoop()
		{
			while (true) {
				TcpClient client;
				try {
					client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
				} catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) {
					return;
				}
				// A thread of its own: a held pull must not starve the pool the game's requests run on.
				new Thread(() => Handle(client)) { IsBackground = true }.Start();
			}
		}

		#region Requests and replies

		/// <summary>One HTTP/1.1 request read off its connection, and the stream its reply goes to (one request a connection).</summary>
		private class Exchange
		{
			public Stream stream;
			public string method;
			public string rawUrl;
			public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			public byte[] body;

			public string Header(string name)
			{
				string value;
				return headers.TryGetValue(name, out value) ? value : null;
			}
		}

		/// <summary>One call as the router sees it: path segments, query and body, all unescaped.</summary>
		private class Call
		{
			public Exchange context;
			public string method;
			public string path;
			public string rawQuery;
			public string[] segments;
			public Dictionary<string, string> query;
			public byte[] body;

			public string Arg(string name)
			{
				string value;
				return query.TryGetValue(name, out value) ? value : null;
			}

			public JsonObject Json()
			{
				string text = Encoding.UTF8.GetString(body).Trim();
				JsonObject json = text.Length == 0 ? null : JsonNode.Parse(text) as JsonObject;
				if (json == null) {
					throw new ServerStore.Refusal(400, "JSON body expected");
				}
				return json;
			}
		}

		private void Handle(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream()) {
				Exchange context;
				try {
					context = Read(stream);
				} catch (Exception e) when (e is IOException || e is FormatException || e is OverflowException) {
					return;
				}
				if (context == null) {
					return;
				}
				try {
					var call = Parse(context);
					Route(call);
				} catch (ServerStore.Refusal refusal) {
					Reply(context, refusal.status, Envelope(refusal.status, refusal.Message, null));
				} catch (Exception e) when (e is FormatException || e is OverflowException || e is System.Text.Json.JsonException) {
					Reply(context, 400, Envelope(400, e.Message, null));
				} catch (Exception e) {
					Reply(context, 500, Envelope(500, e.Message, null));
				}
			}
		}

		/// <summary>The request line, headers and body (by Content-Length or chunked); null when the caller sent nothing.</summary>
		private static Exchange Read(Stream stream)
		{
			var input = new BufferedStream(stream);
			string line = ReadLine(input);
			if (string.IsNullOrEmpty(line)) {
				return null;
			}
			string[] parts = line.Split(' ');
			if (parts.Length < 3) {
				throw new FormatException("bad request line " + line);
			}
			var context = new Exchange { stream = stream, method = parts[0], rawUrl = parts[1] };
			for (line = ReadLine(input); !string.IsNullOrEmpty(line); line = ReadLine(input)) {
				int colon = line.IndexOf(':');
				if (colon > 0) {
					context.headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}
			var body = new MemoryStream();
			if (string.Equals(context.Header("Transfer-Encoding"), "chunked", StringComparison.OrdinalIgnoreCase)) {
				for (int size; (size = int.Parse(ReadLine(input).Split(';')[0], NumberStyles.HexNumber)) > 0; ReadLine(input)) {
					Copy(input, body, size);
				}
				while (!string.IsNullOrEmpty(ReadLine(input))) {
				}
			} else {
				Copy(input, body, long.Parse(context.Header("Content-Length") ?? "0", CultureInfo.InvariantCulture));
			}
			context.body = body.ToArray();
			return context;
		}

		/// <summary>One line without its CRLF; null at the end of the stream.</summary>
		private static string ReadLine(Stream input)
		{
			var line = new List<byte>();
			for (int b = input.ReadByte(); b != '\n'; b = input.ReadByte()) {
				if (b < 0) {
					return line.Count == 0 ? null : throw new IOException("connection closed inside a line");
				}
				line.Add((byte)b);
			}
			return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
		}

		private static void Copy(Stream input, Stream output, long count)
		{
			var buffer = new byte[8192];
			while (count > 0) {
				int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
				if (read <= 0) {
					throw new IOException("connection closed inside the body");
				}
				output.Write(buffer, 0, read);
				count -= read;
			}
		}

		private static Call Parse(Exchange context)
		{
			string raw = context.rawUrl;
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			string rawQuery = q < 0 ? string.Empty : raw.Substring(q + 1);
			var query = new Dictionary<string, string>();
			foreach (string pair in rawQuery.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
				query[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return new Call {
				context = context,
				method = context.method.ToUpperInvariant(),
				path = path,
				rawQuery = rawQuery,
				segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray(),
				query = query,
				body = context.body
			};
		}

		/// <summary>The backend's reply wrapper: {"status":..,"error":..,"result":..}.</summary>
		private static JsonObject Envelope(int status, string error, JsonNode result)
		{
			return new JsonObject { ["status"] = status, ["error"] = error, ["result"] = result };
		}

		private static void Reply(Exchange context, int status, JsonNode json)
		{
			Reply(context, status, Encoding.UTF8.GetBytes(json.ToJsonString()), "application/json; charset=utf-8");
		}

		/// <summary>Writes the reply and ends the connection; a caller that went away is let go.</summary>
		private static void Reply(Exchange context, int status, byte[] body, string contentType)
		{
			bool head = context.method == "HEAD";
			string start = string.Format(CultureInfo.InvariantCulture,
				"HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
				status, (HttpStatusCode)status, contentType, head ? 0 : body.Length);
			try {
				byte[] bytes = Encoding.ASCII.GetBytes(start);
				context.stream.Write(bytes, 0, bytes.Length);
				if (!head) {
					context.stream.Write(body, 0, body.Length);
				}
				context.stream.Flush();
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
				// The caller went away.
			}
		}

		private static void Ok(Call call, JsonNode result)
		{
			Reply(call.context, 200, Envelope(200, null, result));
		}

		/// <summary>A bare decimal number, as the time servlet and the cloud store answer.</summary>
		private static void Number(Call call, long value)
		{
			Reply(call.context, 200, Encoding.UTF8.GetBytes(value.ToString(CultureInfo.InvariantCulture)), "text/plain");
		}

		private static void Bytes(Call call, byte[] data)
		{
			if (data == null) {
				throw new ServerStore.Refusal(404, "nothing stored");
			}
			Reply(call.context, 200, data, "application/octet-stream");
		}

		#endregion

		private void Route(Call call)
		{
			string[] s = call.segments;
			string first = s.Length > 0 ? s[0] : string.Empty;
			if (call.path.StartsWith(API_PREFIX, StringComparison.Ordinal)) {
				Api(call, s.Skip(4).ToArray());
			} else if (first == "time" && s.Length == 1) {
				// Milliseconds since the epoch (TimeSync adds them to the epoch); HEAD is the backend's reachability probe.
				Number(call, DateTimeOffset.UtcNow.Add(ClockOffset).ToUnixTimeMilliseconds());
			} else if (first == "upload" && s.Length == 2) {
				string host = call.context.Header("Host") ?? ("127.0.0.1:" + Port);
				Ok(call, string.Format("http://{0}/blobupload/{1}", host, Uri.EscapeDataString(s[1])));
			} else if (first == "blobupload" && s.Length == 2) {
				Ok(call, Store.PutBlob(s[1], FormFile(call, "data")));
			} else if (first == "blobstore" && s.Length == 2) {
				Bytes(call, Store.GetBlob(s[1]));
			} else if (first == "cloudstore" && s.Length == 3 && s[2] == "checksum") {
				Number(call, Store.GetCloudChecksum(s[1]));
			} else if (first == "cloudstore" && s.Length == 2) {
				if (call.method == "GET") {
					Bytes(call, Store.GetCloud(s[1]));
				} else {
					Number(call, Store.PutCloud(s[1], call.body));
				}
			} else if (first == "external" && s.Length == 2 && (s[1] == "authenticate" || s[1] == "register")) {
				Login(call, s[1]);
			} else if (call.path == "/oauth2/v4/token") {
				// Nothing here can check a service account's signed assertion: every grant is refused.
				Reply(call.context, 400, new JsonObject {
					["error"] = "invalid_grant",
					["error_description"] = "service account assertions are not accepted by this server"
				});
			} else if (first == "v1" && s.Length >= 2 && s[1] == "projects") {
				PubSub(call, string.Join("/", s.Skip(1)));
			} else {
				throw new ServerStore.Refusal(404, "no such service: " + call.path);
			}
		}

		/// <summary>The backend API: /_ah/api/backend/v1/method[/args][?query].</summary>
		private void Api(Call call, string[] path)
		{
			if (path.Length == 0) {
				throw new ServerStore.Refusal(404, "method missing");
			}
			string[] args = path.Skip(1).ToArray();
			switch (path[0]) {
				case "startSession":
					Ok(call, Store.StartSession(call.Json()));
					break;
				case "updatePlayer":
					Ok(call, Store.UpdatePlayer(call.Json(), null));
					break;
				case "updatePlayerWithStats": {
					JsonObject update = call.Json();
					JsonObject player = update["player"] as JsonObject;
					if (player == null) {
						throw new ServerStore.Refusal(400, "player missing");
					}
					Ok(call, Store.UpdatePlayer(player, update["stats"] as JsonObject));
					break;
				}
				case "findPlayer":
					Ok(call, Store.FindPlayer(call.Json()));
					break;
				case "selectPlayers":
					Ok(call, Store.SelectPlayers(call.Json()));
					break;
				case "recoverPlayer":
					Ok(call, Store.RecoverPlayer(args.Length > 0 ? args[0] : null));
					break;
				case "like":
					Ok(call, Store.Like(call.Arg("playerId")));
					break;
				case "getMostLikedPlayers":
					Ok(call, Store.RankPlayers("likes"));
					break;
				case "getMedalRanking":
					Ok(call, Store.RankPlayers("medalScore"));
					break;
				case "getGlobalLeaderboard":
					Ok(call, Store.RankPlayers("score"));
					break;
				case "reportPlayer":
					Ok(call, Store.ReportPlayer(call.Json()));
					break;
				case "reportError":
					Ok(call, Store.ReportError(call.Json()));
					break;
				case "redeemCode":
					Ok(call, Store.RedeemCode(call.Arg("playerId"), call.Arg("code")));
					break;
				case "getAllRelationships":
					Ok(call, Store.GetRelationships(call.Arg("playerId"), null));
					break;
				case "getRelationships":
					Ok(call, Store.GetRelationships(call.Arg("playerId"), int.Parse(call.Arg("type") ?? "", CultureInfo.InvariantCulture)));
					break;
				case "addRelationship":
					Ok(call, Store.AddRelationship(call.Arg("playerId"), call.Arg("relatedPlayerId"), int.Parse(call.Arg("type") ?? "", CultureInfo.InvariantCulture)));
					break;
				case "acceptRelationship":
					Ok(call, Store.AcceptRelationship(call.Arg("playerId"), long.Parse(call.Arg("id") ?? "", CultureInfo.InvariantCulture)));
					break;
				case "removeRelationship":
					Ok(call, Store.RemoveRelationship(call.Arg("playerId"), long.Parse(call.Arg("id") ?? "", CultureInfo.InvariantCulture)));
					break;
				case "updateScore":
					Ok(call, Store.UpdateScore(call.Arg("boardId"), call.Arg("playerId"), long.Parse(call.Arg("score") ?? "", CultureInfo.InvariantCulture), null));
					break;
				case "updateScore2": {
					JsonObject update = call.Json();
					Ok(call, Store.UpdateScore(ServerStore.Str(update, "boardId"), ServerStore.Str(update, "playerId"), ServerStore.Long(update, "score"), update["detailedScore"]));
					break;
				}
				case "getLeaderboard":
					Ok(call, Store.GetLeaderboard(call.Arg("boardId"), int.Parse(call.Arg("count") ?? "", CultureInfo.InvariantCulture)));
					break;
				case "getFriendsLeaderboardCombined":
					Ok(call, Store.GetFriendsLeaderboard(call.Json()));
					break;
				case "getRank":
					Ok(call, Store.GetRank(call.Arg("boardId"), long.Parse(call.Arg("score") ?? "", CultureInfo.InvariantCulture)));
					break;
				case "getParams":
					Ok(call, Store.GetParams());
					break;
				case "getParamsTimestamp":
					Ok(call, Store.GetParamsTimestamp());
					break;
				case "getCurrentEvent":
					Ok(call, Store.GetCurrentEvent());
					break;
				case "getFishingEvent":
					Ok(call, Store.GetFishingEvent());
					break;
				case "getCurrentSale":
					Ok(call, Store.GetCurrentSale());
					break;
				case "sell":
					Ok(call, Store.Sell(call.Json()));
					break;
				case "cancelSale":
					Ok(call, Store.CancelSale(call.Json()));
					break;
				case "listSales":
					Ok(call, Store.ListSales(call.Json()));
					break;
				case "listShops":
				case "listShopsWithVersion":
					if (args.Length < 2) {
						throw new ServerStore.Refusal(400, "farm level and limit expected");
					}
					Ok(call, Store.ListShops(
						int.Parse(args[0], CultureInfo.InvariantCulture),
						int.Parse(args[1], CultureInfo.InvariantCulture),
						path[0] == "listShopsWithVersion" && args.Length > 2 ? long.Parse(args[2], CultureInfo.InvariantCulture) : (long?)null));
					break;
				case "getShop":
					Ok(call, Store.GetShop(call.Json()));
					break;
				case "upgradeShop":
					Ok(call, Store.UpgradeShop(call.Json()));
					break;
				case "buy":
					Ok(call, Store.Buy(call.Json()));
					break;
				default:
					throw new ServerStore.Refusal(404, "unknown method " + path[0]);
			}
		}

		/// <summary>
		/// The login server: the query must carry the signature the client makes (MD5 of the other
		/// name=value pairs, sorted, joined with '&amp;', the shared secret last); otherwise it refuses.
		/// </summary>
		private void Login(Call call, string method)
		{
			JsonObject result;
			if (!SignatureValid(call.rawQuery)) {
				result = ServerStore.AuthRefused("invalid signature");
			} else if (method == "register") {
				result = Store.Register(call.Arg("username"), call.Arg("email"), call.Arg("password"));
			} else {
				result = Store.Authenticate(call.Arg("username"), call.Arg("email"), call.Arg("password"));
			}
			Reply(call.context, 200, result);
		}

		private bool SignatureValid(string rawQuery)
		{
			var pairs = rawQuery.Split('&').ToList();
			string signature = pairs.LastOrDefault(p => p.StartsWith("signature=", StringComparison.Ordinal));
			if (signature == null) {
				return false;
			}
			pairs.Remove(signature);
			string given = signature.Substring("signature=".Length);
			// The client signs the text it put in the URL; the network layer may have escaped some of it on the way.
			return given == Sign(pairs) || given == Sign(pairs.Select(Uri.UnescapeDataString).ToList());
		}

		private string Sign(List<string> pairs)
		{
			var sorted = new List<string>(pairs);
			sorted.Sort();
			sorted.Add(SyranorSecret);
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(string.Join("&", sorted)));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		/// <summary>
		/// Pub/Sub's subscriptions: PUT creates (409 when it exists), DELETE removes, ":pull" hands
		/// out waiting messages, ":acknowledge" settles them; an unknown subscription is 404.
		/// </summary>
		private void PubSub(Call call, string resource)
		{
			int colon = resource.LastIndexOf(':');
			string action = colon < 0 ? null : resource.Substring(colon + 1);
			string name = colon < 0 ? resource : resource.Substring(0, colon);
			if (!name.Contains("/subscriptions/")) {
				throw new ServerStore.Refusal(404, "no such resource " + name);
			}
			if (action == null && call.method == "PUT") {
				string topic = ServerStore.Str(call.Json(), "topic");
				if (!Store.CreateSubscription(name, topic)) {
					Reply(call.context, 409, GoogleError(409, "Resource already exists in the project", "ALREADY_EXISTS"));
					return;
				}
				Reply(call.context, 200, new JsonObject { ["name"] = name, ["topic"] = topic });
			} else if (action == null && call.method == "DELETE") {
				if (!Store.DeleteSubscription(name)) {
					Reply(call.context, 404, GoogleError(404, "Resource not found", "NOT_FOUND"));
					return;
				}
				Reply(call.context, 200, new JsonObject());
			} else if (action == "pull") {
				JsonObject pull = call.Json();
				bool immediately = pull["returnImmediately"]?.GetValue<bool>() == true;
				JsonObject messages = Store.Pull(name, (int)ServerStore.Long(pull, "maxMessages"), immediately ? TimeSpan.Zero : PULL_WAIT);
				if (messages == null) {
					Reply(call.context, 404, GoogleError(404, "Resource not found", "NOT_FOUND"));
					return;
				}
				Reply(call.context, 200, messages);
			} else if (action == "acknowledge") {
				if (!Store.Acknowledge(name, ServerStore.Strings(call.Json()["ackIds"]))) {
					Reply(call.context, 404, GoogleError(404, "Resource not found", "NOT_FOUND"));
					return;
				}
				Reply(call.context, 200, new JsonObject());
			} else {
				throw new ServerStore.Refusal(404, "unsupported call on " + name);
			}
		}

		private static JsonObject GoogleError(int code, string message, string status)
		{
			return new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message, ["status"] = status } };
		}

		/// <summary>The named file of a multipart form (the game's WWWForm); a plain body is the file itself.</summary>
		private static byte[] FormFile(Call call, string field)
		{
			string type = call.context.Header("Content-Type") ?? string.Empty;
			int at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (!type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) || at < 0) {
				return call.body;
			}
			string boundary = type.Substring(at + "boundary=".Length).Split(';')[0].Trim().Trim('"');
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			ReadOnlySpan<byte> rest = call.body;
			int start = rest.IndexOf(delimiter);
			while (start >= 0) {
				rest = rest.Slice(start + delimiter.Length);
				if (rest.StartsWith("--"u8)) {
					break;
				}
				int headersLength = rest.IndexOf(headerEnd);
				int next = rest.IndexOf(delimiter);
				if (headersLength < 0 || next < 0) {
					break;
				}
				string headers = Encoding.UTF8.GetString(rest.Slice(0, headersLength));
				if (headers.Contains("name=\"" + field + "\"", StringComparison.OrdinalIgnoreCase)) {
					int contentStart = headersLength + headerEnd.Length;
					// The content ends before the CRLF that precedes the next delimiter.
					return rest.Slice(contentStart, next - 2 - contentStart).ToArray();
				}
				start = next;
			}
			throw new ServerStore.Refusal(400, "form field " + field + " missing");
		}
	}
}
