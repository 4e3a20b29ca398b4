/*
 * Keeps Pub/Sub subscriptions for one event type and pulls their messages in a loop. Subscribe
 * creates the subscription with a PUT, treating 409 as success, then registers its URL in
 * _pollingRegistry and starts a coroutine on Backend.instance that sends repeated :pull POSTs.
 * Each response is decoded off the Unity main thread into raw messages and parsed EventT values.
 * All raw messages are acknowledged, then each parsed event goes to eventHandler. A loop runs only
 * while its URL stays in the registry; Unsubscribe, Shutdown and backend error events remove it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using CielaSpike;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

public class PubSubClient<EventT> where EventT : PubSubEvent
{
    public static readonly string[] SCOPES =
    {
        "https://www.googleapis.com/auth/pubsub",
        "https://www.googleapis.com/auth/cloud-platform"
    };

    /// <summary>
    /// Holds the full subscription URL of each subscription being polled; PollingLoop checks it
    /// before each pull, so removing a URL stops that loop after its current pull.
    /// </summary>
    private HashSet<string> _pollingRegistry = new HashSet<string>();
    private RestClient restClient = new RestClient(new BackendCredentialProvider(SCOPES));

    public PubSubClient()
    {
        // Any failed request reported as a backend error reaches HandleClientError, which drops
        // the matching subscription from polling.
        Events.Register(HandleClientError, GameEvent.Type.BACKEND_ERROR);
    }


    public const string URL = "https://pubsub.googleapis.com/v1/";

    /// <summary>
    /// Filled with backend app id, subscriber and publisher: app p, subscriber s1 and publisher u2
    /// give projects/p/subscriptions/bf-s1_u2.
    /// </summary>
    public const string SUBS_TEMPLATE = "projects/{0}/subscriptions/bf-{1}_{2}";

    public event Action<EventT> eventHandler;

    public void Shutdown()
    {
        // Clearing the registry makes every running PollingLoop exit at its next check instead of
        // pulling again.
        eventHandler = null;
        _pollingRegistry.Clear();
        restClient.Shutdown();
    }

    public void Subscribe(string subscriberId, string publisherId, Action callback)
    {
        if (Utils.BACKEND_LOGS)
        {
            Debug.Log("Subscribing to " + publisherId);
        }

        var req = new SubscribeRequest(publisherId);
        var url = BuildUrl(PubSubClient<EventT>.URL, subscriberId, publisherId);
        
        var request = new RestClient.JsonRequest(url, req, UnityWebRequest.kHttpVerbPUT)
            .IgnoreResponseCodes(409 /* already exists */);

        // The callback also runs when the subscription already existed, since a 409 reaches it as
        // a default 0.
        restClient.Execute<int>(request, v =>
        {
            Debug.Log("Subscribed successfully");
            // The caller's callback runs before StartPolling, so IsSubscribed still returns false
            // inside it.
            callback();
            StartPolling(request.url);
        }, null);
    }

    public void Unsubscribe(string subscriberId, string publisherId)
    {
        Debug.Log("Unsubscribing from " + publisherId);

        var url = BuildUrl(PubSubClient<EventT>.URL, subscriberId, publisherId);
        UnityWebRequest webRequest = UnityWebRequest.Delete(url);

        var request = new RestClient.SimpleRequest(url, UnityWebRequest.kHttpVerbDELETE)
            .IgnoreResponseCodes(404 /* not found */);

        restClient.Execute<int>(request, v => Debug.Log("Unsubscribed successfully"), null);

        // Polling stops at once, without waiting for the DELETE to finish.
        StopPolling(url);
    }

    public bool IsSubscribed(string subscriberId, string publisherId)
    {
        var url = BuildUrl(PubSubClient<EventT>.URL, subscriberId, publisherId);
        return _pollingRegistry.Contains(url);
    }

    private string BuildUrl(string url, string subscriberId, string publisherId)
    {
        return PubSubClient<EventT>.URL +
               String.Format(SUBS_TEMPLATE, Backend.backendAppId, subscriberId, publisherId);
    }

    private void HandleMessages(string subscriberUrl, DeserializedMessages list)
    {
        // Acknowledging happens before dispatch and uses the raw list, so messages that failed to
        // parse are acknowledged too.
        Acknowledge(subscriberUrl, list.raw);

        if (list.parsed == null)
        {
            return;
        }

        foreach (EventT parsedMsg in list.parsed)
        {
            eventHandler(parsedMsg);
        }
    }

    private void HandleClientError(GameEvent ev)
    {
        var www = ev.GetObject<UnityWebRequest>();

        if (www != null)
        {
            // Strips the five characters of ":pull": a failed pull to .../bf-s1_u2:pull yields
            // .../bf-s1_u2, which is the registry key.
            var len = www.url.Length - ":pull".Length;
            string subscriptionUrl = www.url.Substring(0, len);
            _pollingRegistry.Remove(subscriptionUrl);
        }
    }

    private void StartPolling(string subscriberURL)
    {
        // Skipping a known URL keeps a second Subscribe for the same pair from starting a second
        // loop.
        if (_pollingRegistry.Contains(subscriberURL)) 
        { 
            return;
        }

        _pollingRegistry.Add(subscriberURL);
        Backend.instance.StartCoroutine(PollingLoop(subscriberURL));
    }

    private void StopPolling(string subscriberURL)
    {
        _pollingRegistry.Remove(subscriberURL);
    }

    private IEnumerator PollingLoop(string subscriberURL)
    {
        while (_pollingRegistry.Contains(subscriberURL))
        {
            // Each pass waits for one pull request to finish, including HandleMessages when the
            // pull succeeds, before the next starts.
            yield return Poll(subscriberURL, msgs => HandleMessages(subscriberURL, msgs)).coroutine;
        }
    }

    private PendingRestRequest Poll(string subscriberURL, Action<DeserializedMessages> callback)
    {
        Debug.Log("Poll request to " + subscriberURL);

        var url = subscriberURL + ":pull";
        // At most 10 messages per pull; returnImmediately keeps its default false.
        var pull = new PullRequest {maxMessages = 10};

        var req = new RestClient.JsonRequest(url, pull, UnityWebRequest.kHttpVerbPOST)
            .IgnoreResponseCodes(404 /* not found */);

        return restClient.Execute<DeserializedMessages>(req, callback, Deserializer);
    }

    private void Acknowledge(string subscriberURL, MessageList list)
    {
        if (list.receivedMessages == null)
        {
            return;
        }
        
        var ids = list.receivedMessages.Select(msg => msg.ackId).ToArray();
        var acks = new AckRequest(ids);

        var url = subscriberURL + ":acknowledge";
        var ackRequest = new RestClient.JsonRequest(url, acks, UnityWebRequest.kHttpVerbPOST);

        restClient.Execute<int>(ackRequest, v => Debug.Log("Messages ack"), null);
    }

    #region Serializer / Deserializer

    // this struct helps to avoid serialization and deserialization to happen in the same thread
    private struct DeserializedMessages
    {
        public MessageList raw;
        public List<EventT> parsed;
    }

    /// <summary>
    /// Runs off the Unity main thread inside RestClient.ExecuteCore. Each message's data is base64,
    /// decoded to UTF-8 JSON and read as EventT, with publishTime set from the envelope. A message
    /// that throws is logged and left out of parsed but stays in raw.
    /// </summary>
    private DeserializedMessages Deserializer(byte[] bytes)
    {
        string jsonStr = Encoding.UTF8.GetString(bytes);
        var list = Utils.FromJson<MessageList>(jsonStr);
        var parsedMessages = new List<EventT>();

        if (list.receivedMessages != null)
        {
            foreach (var msg in list.receivedMessages)
            {
                try
                {
                    byte[] decodedBytes = System.Convert.FromBase64String(msg.message.data);
                    var text = Encoding.UTF8.GetString(decodedBytes);
                    var parsedEvent = Utils.FromJson<EventT>(text);
                    parsedEvent.publishTime = Utils.ParseDate(msg.message.publishTime);
                    parsedMessages.Add(parsedEvent);
                    Debug.Log("Message received: " + text);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        return new DeserializedMessages {raw = list, parsed = parsedMessages};
    }

    #endregion
}
