// Stand-in of the Firebase Cloud Messaging SDK: a device token at once; a subscribed topic's messages are what the server stand-in publishes to it (pulled from its Pub/Sub endpoint), handed to MessageReceived on the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		/// <summary>The host whose Pub/Sub the backend publishes the topics' messages on (the host map points it at the server stand-in).</summary>
		private const string PUBSUB_HOST = "pubsub.googleapis.com";

		private const string SUBSCRIPTIONS = "projects/YOUR_PROJECT_ID/subscriptions/";

		/// <summary>This device's registration token (a local name, no key).</summary>
		private static readonly string TOKEN = "headless-device-" + Guid.NewGuid().ToString("N").Substring(0, 8);

		private static readonly HttpClient _client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		/// <summary>Each subscribed topic and what stops its delivery.</summary>
		private static readonly Dictionary<string, CancellationTokenSource> _topics = new Dictionary<string, CancellationTokenSource>();

		private static EventHandler<TokenReceivedEventArgs> _tokenReceived;

		/// <summary>A handler gets the device's token as soon as it is added, as the SDK hands a known token on.</summary>
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived {
			add {
				_tokenReceived += value;
				value(null, new TokenReceivedEventArgs(TOKEN));
			}
			remove {
				_tokenReceived -= value;
			}
		}

		/// <summary>Raised on the frame loop for each message published to a subscribed topic.</summary>
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		/// <summary>The topics subscribed and not unsubscribed.</summary>
		public static ICollection<string> subscribedTopics {
			get {
				lock (_topics) {
					return new List<string>(_topics.Keys);
				}
			}
		}

		/// <summary>
		/// Subscribes this device to the topic: the subscription is made on the server before this
		/// returns, then the server's messages for it are pulled until it is unsubscribed. Subscribing
		/// again starts the delivery anew (on the server the host map names now).
		/// </summary>
		public static System.Threading.Tasks.Task SubscribeAsync(string topic)
		{
			var stop = new CancellationTokenSource();
			CancellationTokenSource earlier;
			lock (_topics) {
				_topics.TryGetValue(topic, out earlier);
				_topics[topic] = stop;
			}
			if (earlier != null) {
				earlier.Cancel();
			}
			string server;
			if (Headless.HostMap.TryGetValue(PUBSUB_HOST, out server)) {
				string url = "http://" + server + "/v1/" + SubscriptionName(topic);
				System.Threading.Tasks.Task<bool> created = System.Threading.Tasks.Task.Run(() => Create(topic, url, stop.Token));
				if (created.Wait(TimeSpan.FromSeconds(5)) && created.Result) {
					System.Threading.Tasks.Task.Run(() => Deliver(topic, url, stop.Token));
				}
			}
			return System.Threading.Tasks.Task.FromResult(true);
		}

		public static System.Threading.Tasks.Task UnsubscribeAsync(string topic)
		{
			CancellationTokenSource stop;
			lock (_topics) {
				if (!_topics.TryGetValue(topic, out stop)) {
					return System.Threading.Tasks.Task.FromResult(true);
				}
				_topics.Remove(topic);
			}
			stop.Cancel();
			string server;
			if (Headless.HostMap.TryGetValue(PUBSUB_HOST, out server)) {
				_client.DeleteAsync("http://" + server + "/v1/" + SubscriptionName(topic)).ContinueWith(t => t.Exception);
			}
			return System.Threading.Tasks.Task.FromResult(true);
		}

		/// <summary>One subscription a device and topic: fcm-{token}-{topic without /topics/}.</summary>
		private static string SubscriptionName(string topic)
		{
			string name = topic.StartsWith("/topics/", StringComparison.Ordinal) ? topic.Substring("/topics/".Length) : topic;
			return SUBSCRIPTIONS + "fcm-" + TOKEN + "-" + name.Replace('/', '_').Replace(':', '_');
		}

		/// <summary>Makes the subscription on the server (one that exists already will do).</summary>
		private static async System.Threading.Tasks.Task<bool> Create(string topic, string url, CancellationToken stop)
		{
			try {
				using (var created = await Send(HttpMethod.Put, url, new JObject { ["topic"] = topic }, stop).ConfigureAwait(false)) {
					return created.IsSuccessStatusCode || (int)created.StatusCode == 409;
				}
			} catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException) {
				return false;
			}
		}

		/// <summary>
		/// Pulls (the server holds a pull until a message comes) and hands each message on, until
		/// stopped or the server is gone.
		/// </summary>
		private static async System.Threading.Tasks.Task Deliver(string topic, string url, CancellationToken stop)
		{
			try {
				while (!stop.IsCancellationRequested) {
					JObject pulled;
					using (var reply = await Send(HttpMethod.Post, url + ":pull", new JObject { ["maxMessages"] = 10 }, stop).ConfigureAwait(false)) {
						if (!reply.IsSuccessStatusCode) {
							return;
						}
						pulled = JObject.Parse(await reply.Content.ReadAsStringAsync().ConfigureAwait(false));
					}
					var received = pulled["receivedMessages"] as JArray;
					if (received == null || received.Count == 0) {
						continue;
					}
					(await Send(HttpMethod.Post, url + ":acknowledge", new JObject { ["ackIds"] = new JArray(received.Select(m => m["ackId"])) }, stop).ConfigureAwait(false)).Dispose();
					foreach (JToken m in received) {
						var message = new FirebaseMessage((string)m["message"]["messageId"], "data", Data((string)m["message"]["data"]), null, null);
						Headless.Post(() => {
							if (!stop.IsCancellationRequested && MessageReceived != null) {
								MessageReceived(null, new MessageReceivedEventArgs(message));
							}
						});
					}
				}
			} catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is ObjectDisposedException) {
				// Unsubscribed, or the server is gone: delivery ends.
			} catch (Exception e) {
				Debug.LogWarning("Messaging: delivery for " + topic + " ended: " + e.Message);
			}
		}

		private static System.Threading.Tasks.Task<HttpResponseMessage> Send(HttpMethod method, string url, JObject body, CancellationToken stop)
		{
			var request = new HttpRequestMessage(method, url) {
				Content = new StringContent(body.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json")
			};
			return _client.SendAsync(request, stop);
		}

		/// <summary>A data message's map: the published JSON's fields, each as text (objects as JSON, dates as sent).</summary>
		private static IDictionary<string, string> Data(string base64)
		{
			var data = new Dictionary<string, string>();
			var text = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
			foreach (var field in Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(text, new Newtonsoft.Json.JsonSerializerSettings { DateParseHandling = Newtonsoft.Json.DateParseHandling.None })) {
				if (field.Value.Type == JTokenType.Null) {
					continue;
				}
				data[field.Key] = field.Value.Type == JTokenType.String ? (string)field.Value : field.Value.ToString(Newtonsoft.Json.Formatting.None);
			}
			return data;
		}
	}
}
