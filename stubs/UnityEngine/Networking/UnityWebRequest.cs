// Stand-in of the Unity engine: UnityWebRequest, an HTTP request sent for real (asynchronously) through the stand-in's network layer.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbCREATE = "CREATE";
		public const string kHttpVerbDELETE = "DELETE";

		public enum Result
		{
			InProgress,
			Success,
			ConnectionError,
			ProtocolError,
			DataProcessingError
		}

		private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, string> _responseHeaders;
		private readonly CancellationTokenSource _abort = new CancellationTokenSource();
		private string _method = kHttpVerbGET;
		private string _url;
		private DownloadHandler _downloadHandler;
		private UploadHandler _uploadHandler;
		private UnityWebRequestAsyncOperation _operation;
		private bool _disposed;
		private volatile bool _aborted;

		public UnityWebRequest() { }

		public UnityWebRequest(string url) { _url = url; }

		public UnityWebRequest(string url, string method)
		{
			_url = url;
			_method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			_url = url;
			_method = method;
			_downloadHandler = downloadHandler;
			_uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest Delete(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbDELETE);
		}

		public static UnityWebRequest Head(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbHEAD);
		}

		/// <summary>POST of the form's fields, with the form's content type.</summary>
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			var upload = new UploadHandlerRaw(formData.data);
			string type;
			if (formData.headers.TryGetValue("Content-Type", out type)) {
				upload.contentType = type;
			}
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		public static UnityWebRequest Put(string uri, byte[] bodyData)
		{
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
		}

		public static UnityWebRequest Put(string uri, string bodyData)
		{
			return Put(uri, System.Text.Encoding.UTF8.GetBytes(bodyData));
		}

		public string method {
			get { CheckDisposed(); return _method; }
			set { CheckNotSent(); _method = value; }
		}

		public string url {
			get { CheckDisposed(); return _url; }
			set { CheckNotSent(); _url = value; }
		}

		public Uri uri {
			get { return new Uri(url); }
			set { url = value.AbsoluteUri; }
		}

		public DownloadHandler downloadHandler {
			get { CheckDisposed(); return _downloadHandler; }
			set { CheckNotSent(); _downloadHandler = value; }
		}

		public UploadHandler uploadHandler {
			get { CheckDisposed(); return _uploadHandler; }
			set { CheckNotSent(); _uploadHandler = value; }
		}

		/// <summary>Seconds before the request is given up; 0 waits for ever.</summary>
		public int timeout { get; set; }

		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;

		/// <summary>HTTP status, 0 until a response came (or when none could).</summary>
		public long responseCode { get; private set; }

		/// <summary>Null unless the request failed: a connection problem or an HTTP status of 400 or more.</summary>
		public string error { get; private set; }

		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return isDone && !isNetworkError && responseCode >= 400; } }
		public bool isDone { get; private set; }
		public bool isModifiable { get { return _operation == null; } }

		/// <summary>
		/// This stub never gives DataProcessingError, because its download handlers cannot fail;
		/// Unity reports it when a handler fails to process the received data.
		/// </summary>
		public Result result {
			get {
				if (!isDone) return Result.InProgress;
				if (isNetworkError) return Result.ConnectionError;
				if (isHttpError) return Result.ProtocolError;
				return Result.Success;
			}
		}

		/// <summary>
		/// This stub jumps from 0 straight to 1 when the request ends, unlike Unity, which reports
		/// the fraction transferred while the request is under way.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : (_operation != null ? 0f : -1f); } }
		public float uploadProgress { get { return isDone ? 1f : (_operation != null ? 0f : -1f); } }

		public void SetRequestHeader(string name, string value)
		{
			CheckNotSent();
			_requestHeaders[name] = value;
		}

		public string GetRequestHeader(string name)
		{
			string value;
			return _requestHeaders.TryGetValue(name, out value) ? value : null;
		}

		public string GetResponseHeader(string name)
		{
			string value;
			return _responseHeaders != null && _responseHeaders.TryGetValue(name, out value) ? value : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			return _responseHeaders == null ? null : new Dictionary<string, string>(_responseHeaders);
		}

		/// <summary>
		/// Starts the request in the background; the returned operation is done, and the results are
		/// set, on a frame after the response came.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			CheckDisposed();
			if (_operation != null) {
				throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
			}
			_operation = new UnityWebRequestAsyncOperation { webRequest = this };
			var operation = _operation;
			byte[] body = _uploadHandler != null ? _uploadHandler.data : null;
			string contentType = _uploadHandler != null ? (_uploadHandler.contentType ?? "application/octet-stream") : null;
			var headers = new Dictionary<string, string>(_requestHeaders);
			WebTransport.SendAsync(_method, _url, headers, body, contentType, timeout, _abort.Token).ContinueWith(task => {
				var response = task.Result;
				Headless.Post(() => Complete(response, operation));
			});
			return _operation;
		}

		[Obsolete("Use SendWebRequest.")]
		public AsyncOperation Send() { return SendWebRequest(); }

		private void Complete(WebTransport.Response response, UnityWebRequestAsyncOperation operation)
		{
			if (_aborted) {
				response = new WebTransport.Response { networkError = true, error = "Request aborted" };
			}
			responseCode = response.code;
			error = response.error;
			isNetworkError = response.networkError;
			_responseHeaders = response.networkError ? null : response.headers;
			if (_downloadHandler != null && !response.networkError) {
				_downloadHandler.Receive(response.body);
			}
			isDone = true;
			operation.progress = 1f;
			operation.isDone = true;
		}

		/// <summary>Stops a request under way: it ends with the error "Request aborted".</summary>
		public void Abort()
		{
			if (_operation == null || isDone || _aborted) return;
			_aborted = true;
			_abort.Cancel();
		}

		public void Dispose()
		{
			if (_disposed) return;
			_disposed = true;
			Abort();
			if (disposeDownloadHandlerOnDispose && _downloadHandler != null) _downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && _uploadHandler != null) _uploadHandler.Dispose();
		}

		private void CheckDisposed()
		{
			if (_disposed) throw new ObjectDisposedException("UnityWebRequest", "The UnityWebRequest has been disposed");
		}

		private void CheckNotSent()
		{
			CheckDisposed();
			if (_operation != null) {
				throw new InvalidOperationException("UnityWebRequest has already been sent and its request cannot be modified");
			}
		}

		/// <summary>Unity's escaping for URLs and form data: UTF-8, space as '+'.</summary>
		public static string EscapeURL(string s)
		{
			return WWW.EscapeURL(s);
		}
	}
}
