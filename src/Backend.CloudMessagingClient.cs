/*
 * Delivers backend events pushed over Firebase Cloud Messaging topics, one topic per publisher, to
 * listeners of the static eventHandler. Initialize checks Firebase dependencies on a background
 * task and then posts back to the captured synchronization context. There it hooks token and
 * message events and subscribes any publishers queued in _awaitingSubscriptions. Incoming messages
 * are turned into BackendEvent objects by matching data keys to field names, and are passed on
 * only if public or addressed to the player id captured at initialization. Shutdown unsubscribes
 * every topic, unhooks Firebase and resets the handler and flags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Firebase;
using Firebase.Messaging;
using UnityEngine;

public class CloudMessagingClient {

	static CloudMessagingClient _instance;

	public static CloudMessagingClient instance {
		get {
			if (_instance == null) {
				_instance = new CloudMessagingClient();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Starts as an empty lambda so it can be raised without a null check; Shutdown resets it the
	/// same way, which drops every listener.
	/// </summary>
	public static event Action<BackendEvent> eventHandler = (a) => {};

	/// <summary>
	/// Static, so it survives Shutdown; Subscribe goes straight to Firebase only once this holds a
	/// non-empty value.
	/// </summary>
	static string _registrationToken;

	string _recipientId;

	bool _initialized;

	HashSet<string> _subscribedPublishers = new HashSet<string>();

	/// <summary>
	/// Publishers requested before initialization finished or before a token arrived; Initialize
	/// subscribes them and clears the set on success, Unsubscribe and Shutdown also remove entries.
	/// </summary>
	HashSet<string> _awaitingSubscriptions = new HashSet<string>();

	public void Initialize(Action callback) {
		if (_initialized) {
			callback();
			return;
		}
		if (Utils.NO_GOOGLE_API) {
			_initialized = true;
			callback();
			return;
		}
		if (!CanAskForNotificationPermission()) {
			Notifications.onInitialized -= OnNotificationsInitialized;
			// Removing before adding keeps at most one registration when Initialize reaches this
			// branch repeatedly.
			Notifications.onInitialized += OnNotificationsInitialized;
			callback();
			return;
		}
		// Captured so the continuation, which may run off the calling thread, can post the
		// Firebase hookup and the callback back to it.
		var syncContext = System.Threading.SynchronizationContext.Current;
		FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
			var status = task.Result;
			syncContext.Post((s) => {
				if (status == DependencyStatus.Available) {
					FirebaseMessaging.TokenReceived += OnTokenReceived;
					FirebaseMessaging.MessageReceived += OnMessageReceived;
					// The callback runs once per queued publisher inside SubscribeWhenReady and
					// once more below, so callers can see it several times.
					SubscribeWhenReady(callback, _awaitingSubscriptions.ToArray());
					_awaitingSubscriptions.Clear();
					_recipientId = GameController.playerManager.playerId;
					_initialized = true;
				} else {
					// _initialized stays false here, so a later Initialize call tries the
					// dependency check again.
					Debug.LogErrorFormat("Firebase not available! Status: {0}", status);
				}
				callback();
			}, null);
		});
	}

	void OnNotificationsInitialized() {
		Initialize(() => {
			if (Utils.BACKEND_LOGS) {
				Debug.Log("Initialized CloudMessagingClient after Notifications component");
			}
		});
		Notifications.onInitialized -= OnNotificationsInitialized;
	}

	bool CanAskForNotificationPermission() {
		return true;
	}

	public void Shutdown() {
		if (_initialized) {
			foreach (var publisherId in Utils.ToList<string>(_subscribedPublishers)) {
				Unsubscribe(null, publisherId);
			}
			if (!Utils.NO_GOOGLE_API) {
				FirebaseMessaging.TokenReceived -= OnTokenReceived;
				FirebaseMessaging.MessageReceived -= OnMessageReceived;
			}
		}
		_awaitingSubscriptions.Clear();
		eventHandler = (BackendEvent a) => {};
		_initialized = false;
	}

	public void Subscribe(string subscriberId, string publisherId, Action callback) {
		if (_initialized && !string.IsNullOrEmpty(_registrationToken)) {
			SubscribeWhenReady(callback, publisherId);
		} else {
			_awaitingSubscriptions.Add(publisherId);
			callback();
		}
	}

	/// <summary>
	/// The callback runs after each publisher, three times for three ids; SubscribeAsync is not
	/// awaited, so the publisher counts as subscribed before Firebase answers.
	/// </summary>
	void SubscribeWhenReady(Action callback, params string[] publisherIds) {
		foreach (var publisherId in publisherIds) {
			string topic = GetTopicName(publisherId);
			if (!Utils.NO_GOOGLE_API) {
				FirebaseMessaging.SubscribeAsync(topic);
			}
			_subscribedPublishers.Add(publisherId);
			if (Utils.BACKEND_LOGS) {
				Debug.LogFormat("Subscribed to {0}", publisherId);
			}
			callback();
		}
	}

	/// <summary>
	/// Also usable before initialization: the Firebase call is skipped but both local sets are
	/// still cleared.
	/// </summary>
	public void Unsubscribe(string subscriberId, string publisherId) {
		if (_initialized) {
			string topic = GetTopicName(publisherId);
			if (!Utils.NO_GOOGLE_API) {
				FirebaseMessaging.UnsubscribeAsync(topic);
			}
		}
		_subscribedPublishers.Remove(publisherId);
		_awaitingSubscriptions.Remove(publisherId);
	}

	public bool IsSubscribed(string publisherId) {
		return _subscribedPublishers.Contains(publisherId);
	}

	string GetTopicName(string publisher) {
		// With backendAppId "app" and publisher "42" this gives "/topics/app-42".
		return string.Format("/topics/{0}-{1}", Backend.backendAppId, publisher);
	}

	void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token) {
		_registrationToken = token.Token;
		if (Utils.BACKEND_LOGS) {
			Debug.LogFormat("FCM token received");
		}
	}

	void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e) {
		if (Utils.BACKEND_LOGS) {
			Debug.LogFormat("OnMessageReceived ID: {0}, type: {1}", e.Message.MessageId, e.Message.MessageType);
			Debug.LogFormat("Message: {0}", string.Join(";", e.Message.Data.Select(x => x.Key + "=" + x.Value).ToArray()));
		}
		if (!Utils.IsEmpty(e.Message.Error)) {
			Debug.LogErrorFormat("FCM error: {0}", e.Message.Error);
			Debug.LogErrorFormat("FCM error description: {0}", e.Message.ErrorDescription);
			return;
		}
		var data = e.Message.Data;
		var be = Deserialize(e.Message.Data);
		if (Utils.IsEmpty(be.eventName)) {
			Debug.LogError("Received backend event with no name. Data count: " + e.Message.Data.Count);
			if (e.Message.Data.Count > 0) {
				var dataString = e.Message.Data.Select(x => x.Key + "=" + x.Value).Aggregate((s1, s2) => s1 + ";" + s2);
				Debug.LogError("Invalid message data: " + dataString);
			}
			return;
		}
		// Non-public events go through only when recipient equals the player id read during
		// Initialize; before that it is null.
		if (be.isPublic || be.recipient == _recipientId) {
			eventHandler(be);
		}
	}

	/// <summary>
	/// Each public instance field of BackendEvent is filled from the data key of the same name;
	/// missing or empty values keep the defaults. Strings are copied, primitives go through
	/// Convert.ChangeType ("true" for isPublic, "3" for boxIndex), DateTime through
	/// Utils.ParseDate, and other types such as Player are parsed as JSON.
	/// </summary>
	static BackendEvent Deserialize(IDictionary<string, string> data) {
		var be = new BackendEvent();
		var fields = typeof(BackendEvent).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
		foreach (var field in fields) {
			string fieldName = field.Name;
			if (!data.ContainsKey(fieldName) || Utils.IsEmpty(data[fieldName])) {
				continue;
			}
			if (field.FieldType.Equals(typeof(string))) {
				field.SetValue(be, data[fieldName]);
			} else if (field.FieldType.IsPrimitive) {
				var value = data[field.Name];
				field.SetValue(be, Convert.ChangeType(value, field.FieldType));
			} else if (field.FieldType.Equals(typeof(DateTime))) {
				field.SetValue(be, Utils.ParseDate(data[field.Name]));
			} else {
				field.SetValue(be, Utils.FromJson(data[field.Name], field.FieldType));
			}
		}
		return be;
	}

	public override string ToString() {
		var sb = new System.Text.StringBuilder();
		sb.AppendFormat("Initialized: {0}\n", _initialized);
		sb.AppendFormat("Registration token: {0}\n", _registrationToken);
		sb.AppendFormat("Subscription count: {0}\n", _subscribedPublishers.Count);
		sb.AppendFormat("Awaiting subscriptions: {0}\n", _awaitingSubscriptions.Count);
		sb.AppendFormat("Firebase deps status: {0}\n", FirebaseApp.CheckDependencies());
		return sb.ToString();
	}
}

public class BackendEvent {
	public string eventName;
	public string recipient;
	public bool isPublic;
	public RoadShopItem item;
	public int boxIndex;
	public long shopId;
	public Player player;
	public DateTime publishTime;
	public PlayerRelationship relationship;
}
