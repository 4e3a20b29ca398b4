/*
 * Sends HTTP requests as coroutines started on Backend.instance, adding authorization, retries and
 * moves between a background thread and the Unity main thread. Execute starts ExecuteCore, which
 * authorizes the request once through the credentials provider and refreshes the token when
 * needed. For each attempt it prepares the body in the background, then builds and sends a
 * UnityWebRequest on the main thread and sorts the outcome into success, accepted error code, HTTP
 * error or network failure. RestRequest subclasses decide verb, headers and body, and callers set
 * accepted codes and an error handler before Execute. _pendingRequests lists the UnityWebRequests
 * in flight for Shutdown and HasPendingWriteRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;
using CielaSpike;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

public class PendingRestRequest
{
    public Coroutine coroutine;
    public RestClient.RestRequest request;
}

public class RestException : Exception
{
    public RestException(string message) : base(message)
    {
    }
}

public class RestClient
{
    private ICredentialsProvider _credentials;
    /// <summary>
    /// Filled by ExecuteCore when a request is sent, and emptied by OnRequestExecuted or before a
    /// retry.
    /// </summary>
    private List<UnityWebRequest> _pendingRequests = new List<UnityWebRequest>();

    public RestClient(ICredentialsProvider credentials)
    {
        _credentials = credentials;
        // Two retries mean up to three attempts per request.
        retryCount = 2;
        requestTimeout = 30; // seconds
    }

    public int retryCount { get; set; } // number of retries for each request
    public int requestTimeout { get; set; } // seconds

    public void Shutdown()
    {
        // A failure to abort one request is logged and the loop goes on to the rest.
        foreach (var www in _pendingRequests)
        {
            try
            {
                www.Abort();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    public bool HasPendingWriteRequest()
    {
        // Walks backwards so that a RemoveAt of an entry whose method can no longer be read does
        // not skip the next one; any POST, PUT or DELETE in flight counts as a write.
        for (int i = _pendingRequests.Count - 1; i >= 0; i--)
        {
            try
            {
                string method = _pendingRequests[i].method;

                if (method.Equals(UnityWebRequest.kHttpVerbPOST) ||
                    method.Equals(UnityWebRequest.kHttpVerbPUT) ||
                    method.Equals(UnityWebRequest.kHttpVerbDELETE))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                _pendingRequests.RemoveAt(i);
            }
        }
        return false;
    }

    // send a request to the server 
    public PendingRestRequest Execute<T>(RestRequest req, Action<T> callback, Func<byte[], T> deserializer)
    {
        // Returns at once; PendingRestRequest.coroutine can be yielded on to wait until the
        // request, its deserializer and its callback are done.
        var coRoutine = Backend.instance.StartCoroutineAsync(ExecuteCore(req, callback, deserializer));
        return new PendingRestRequest { coroutine = coRoutine, request = req };
    }

    private IEnumerator ExecuteCore<T>(RestRequest req, Action<T> callback, Func<byte[], T> deserializer)
    {
        // Credentials and UnityWebRequest work happen on the Unity main thread, so the coroutine
        // moves there first.
        yield return Ninja.JumpToUnity;

        // authorization
        if (_credentials != null && !req.IsAuthorized())
        {
            if (!_credentials.IsValid())
            {
                yield return RequestAccessToken().coroutine;
            }

            if (_credentials.IsValid())
            {
                _credentials.Authorize(req);
            }
        }

        for (int trials = 0; trials <= retryCount; trials++)
        {
            if (trials != 0)
            {
                // Shift binds looser than subtraction, so this is 1 << (trials - 1): attempt 1
                // waits 1 s and attempt 2 waits 2 s, so the default two retries add at most 3 s.
                int secs = (1 << trials - 1); // 1 2 4 8 16
                yield return new WaitForSeconds(secs);
            }

            yield return Ninja.JumpBack;
            // Body work such as JSON serialization or file reading runs off the main thread on
            // every attempt; the web request is then built back on the main thread.
            req.PrepareInBackground();
            yield return Ninja.JumpToUnity;

            // The using block disposes each attempt's UnityWebRequest when the block is left,
            // whether by continue or by yield break.
            using (UnityWebRequest webRequest = req.BuildWebRequest())
            {
                webRequest.timeout = requestTimeout;
                _pendingRequests.Add(webRequest);

                // STARTED fires on every attempt, FINISHED only once, in OnRequestExecuted.
                Events.Trigger(GameEvent.Type.REST_REQUEST_STARTED, webRequest);
                Debug.Log("Execute webRequest: " + trials + " - " + webRequest.url + "; method=" + webRequest.method);

                yield return webRequest.SendWebRequest();

                Debug.Log("Request result: " + webRequest.responseCode);

                if (!string.IsNullOrEmpty(webRequest.error))
                {
                    // Errors that IsProtocolError accepts are judged by response code and never
                    // retried; all other errors go to the retry branch.
                    if (UnityWebRequestUtils.IsProtocolError(webRequest))
                    {
                        int responseCode = (int)webRequest.responseCode;

                        // An accepted code counts as success without a body: the deserializer is
                        // skipped and the callback gets default(T), e.g. 0 when Subscribe's PUT
                        // returns 409.
                        if (req.acceptedErrorCodes != null && Array.IndexOf(req.acceptedErrorCodes, responseCode) >= 0)
                        {
                            T result = default(T);
                            callback(result);
                        }
                        else
                        {
                            // invalid response
                            var httpError = new RestException("HTTP " + responseCode + ": " + webRequest.downloadHandler.text);
                            Debug.LogException(httpError);

                            // error handler or default handler (firebase will keep resending the info in some cases... we do not want this)
                            if (req.errorHandler == null || !req.errorHandler(webRequest))
                            {
                                // Reached when no handler is set or the handler returns false;
                                // listeners such as PubSubClient.HandleClientError then see the
                                // failed request.
                                Events.TriggerBackendError(webRequest);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Request failed: " + webRequest.error);
                        // Only network-level failures are retried; HTTP error responses are final.
                        // After the last attempt the error handler runs, as for an HTTP error.
                        if (trials < retryCount)
                        {
                            // The failed request leaves the pending list here because continue
                            // skips OnRequestExecuted; the next attempt adds its own.
                            _pendingRequests.Remove(webRequest);
                            continue; // retry if connectivity or other errors
                        }
                        if (req.errorHandler == null || !req.errorHandler(webRequest))
                        {
                            Events.TriggerBackendError(webRequest);
                        }
                    }
                }
                else
                {
                    // The body is read on the main thread before switching away, then deserialized
                    // in the background, and the callback is called back on the main thread.
                    var webBytes = webRequest.downloadHandler.data;
                    T result = default(T);
                    bool deserialized = false;

                    yield return Ninja.JumpBack;

                    try
                    {
                        if (deserializer != null)
                        {
                            result = deserializer(webBytes);
                        }
                        // With no deserializer the callback still runs with default(T); if the
                        // deserializer throws, the callback is skipped but the coroutine still
                        // ends normally.
                        deserialized = true;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }

                    yield return Ninja.JumpToUnity;

                    if (deserialized)
                    {
                        try
                        {
                            // A throwing callback is logged so that OnRequestExecuted still runs
                            // and the request leaves the pending list.
                            callback(result);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogException(ex);
                        }
                    }
                }

                OnRequestExecuted(webRequest);
                // Every outcome except a retried network failure ends the coroutine here.
                yield break;
            }
        }
    }

    private void OnRequestExecuted(UnityWebRequest request)
    {
        _pendingRequests.Remove(request);
        Events.Trigger(GameEvent.Type.REST_REQUEST_FINISHED, request);
    }

    /// <summary>
    /// Repeats the authorization steps that open ExecuteCore, as a separate coroutine.
    /// </summary>
    private IEnumerator Sign(RestRequest request)
    {
        if (_credentials != null && !request.IsAuthorized())
        {
            if (!_credentials.IsValid())
            {
                yield return RequestAccessToken().coroutine;
            }

            if (_credentials.IsValid())
            {
                _credentials.Authorize(request);
            }
        }
    }

    private PendingRestRequest RequestAccessToken()
    {
        // Hands this client to the provider; ExecuteCore and Sign wait on the returned coroutine
        // before checking validity again.
        return _credentials.RefreshAccessToken(this);
    }

    #region Rest Request

    public abstract class RestRequest
    {
        /// <summary>
        /// Empty by default, so no error status is treated as success until IgnoreResponseCodes
        /// replaces the array.
        /// </summary>
        public int[] acceptedErrorCodes = new int[0];
        /// <summary>
        /// Called for an unaccepted HTTP error or a last network failure; returning true stops the
        /// backend error event.
        /// </summary>
        public Func<UnityWebRequest, bool> errorHandler;
        /// <summary>
        /// SimpleRequest copies these onto the web request, and an Authorization key here makes
        /// IsAuthorized true.
        /// </summary>
        public Dictionary<string, string> requestHeaders;
        protected string _url;
        private int _useCounter;

        public RestRequest(string url)
        {
            _url = url;
        }

        public RestRequest IgnoreResponseCodes(params int[] codes)
        {
            this.acceptedErrorCodes = codes;
            return this;
        }

        public abstract void PrepareInBackground();
        protected abstract UnityWebRequest Build();

        public UnityWebRequest BuildWebRequest()
        {
            // Counts one use per attempt, so useCount tells how many times the request was built.
            _useCounter++;
            var webrequest = Build();

            // Guarantees that the success path in ExecuteCore can read downloadHandler.data.
            if (webrequest.downloadHandler == null)
            {
                webrequest.downloadHandler = new DownloadHandlerBuffer();
            }

            return webrequest;
        }

        public virtual bool IsAuthorized()
        {
            return requestHeaders != null && requestHeaders.ContainsKey("Authorization");
        }

        public virtual bool IncludeInPendingList()
        {
            return true;
        }

        public string url
        {
            get { return _url; }
        }

        public int useCount
        {
            get { return _useCounter; }
        }
    }

    public class FormRequest : RestRequest
    {
        protected Dictionary<string, string> _formData;

        public FormRequest(string url, Dictionary<string, string> formData) : base(url)
        {
            _formData = formData;
        }

        public override void PrepareInBackground() { }

        /// <summary>
        /// Builds a fresh form on each attempt with UTF-8 fields and sets the form-urlencoded
        /// content type on the upload handler.
        /// </summary>
        protected override UnityWebRequest Build()
        {
            var form = new WWWForm();
            foreach (var key in _formData.Keys)
            {
                form.AddField(key, _formData[key], Encoding.UTF8);
            }

            UnityWebRequest www = UnityWebRequest.Post(this.url, form);
            www.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return www;
        }
    }

    public class MultipartFileUpload : RestRequest
    {
        private Func<byte[]> _reader;
        private byte[] _bytes;

        public MultipartFileUpload(string url, Func<byte[]> reader) : base(url)
        {
            _reader = reader;
        }

        /// <summary>
        /// Reads the bytes on the background thread before each attempt, so a retry reads them
        /// again.
        /// </summary>
        public override void PrepareInBackground()
        {
            _bytes = _reader.Invoke();
        }

        public override bool IncludeInPendingList()
        {
            return false;
        }

        /// <summary>
        /// Posts the bytes as a multipart form field named data.
        /// </summary>
        protected override UnityWebRequest Build()
        {
            var form = new WWWForm();
            form.AddBinaryData("data", _bytes);
            return UnityWebRequest.Post(this.url, form);
        }
    }

    public class FileUpload : SimpleRequest
    {
        private Func<byte[]> _reader;
        private byte[] _bytes;

        public FileUpload(string url, Func<byte[]> reader) : base(url, UnityWebRequest.kHttpVerbPUT)
        {
            _reader = reader;
        }

        public override void PrepareInBackground()
        {
            _bytes = _reader.Invoke();
        }

        public override bool IncludeInPendingList()
        {
            return false;
        }

        protected override UnityWebRequest Build()
        {
            var www = base.Build();

            // A null from the reader leaves the PUT without a body.
            if (_bytes != null)
            {
                var handler = new UploadHandlerRaw(_bytes);
                handler.contentType = "application/octet-stream";
                www.uploadHandler = handler;

                www.SetRequestHeader("content-type", "application/octet-stream");
            }

            return www;
        }
    }

    public class SimpleRequest : RestRequest
    {
        private string _method;
        private bool _useAuthorization;

        public SimpleRequest(string url, string method, bool useAuthorization = true) : base(url)
        {
            _method = method;
            _useAuthorization = useAuthorization;
        }

        public override bool IsAuthorized()
        {
            // With useAuthorization false the request always counts as authorized, so ExecuteCore
            // never touches the credentials for it.
            return !_useAuthorization || base.IsAuthorized();
        }

        public override void PrepareInBackground() { }

        protected override UnityWebRequest Build()
        {
            var webrequest = new UnityWebRequest(url, _method);
            webrequest.downloadHandler = new DownloadHandlerBuffer();


            if (requestHeaders != null)
            {
                foreach (string key in requestHeaders.Keys)
                {
                    webrequest.SetRequestHeader(key, requestHeaders[key]);
                }
            }

            return webrequest;
        }
    }

    public class JsonRequest : SimpleRequest
    {
        private object _object;
        private byte[] _bytes;

        public JsonRequest(string url, object obj, string method) : base(url, method)
        {
            _object = obj;
        }

        private byte[] Serialize(object argument)
        {
            string text = Utils.ToJson(argument);
            return Encoding.UTF8.GetBytes(text);
        }

        public override void PrepareInBackground()
        {
            // Serializes again on each attempt; a null object sends the request with no body or
            // content type.
            if (_object != null)
            {
                _bytes = Serialize(_object);
            }
        }

        protected override UnityWebRequest Build()
        {
            var www = base.Build();

            if (_bytes != null)
            {
                var handler = new UploadHandlerRaw(_bytes);
                handler.contentType = "application/json";
                www.uploadHandler = handler;
                www.SetRequestHeader("content-type", "application/json");
            }

            return www;
        }
    }

    #endregion
}
