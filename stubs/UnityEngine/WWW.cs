// Stand-in of the Unity engine: WWW, the old web download: a real request in the background that a coroutine waits on.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly string _url;
		private volatile bool _isDone;
		private string _error;
		private byte[] _bytes;
		private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
		private readonly System.Threading.CancellationTokenSource _abort = new System.Threading.CancellationTokenSource();

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		/// <summary>GET without post data, POST with it.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			var requestHeaders = new Dictionary<string, string>(headers ?? new Dictionary<string, string>());
			string method = postData != null ? UnityWebRequest.kHttpVerbPOST : UnityWebRequest.kHttpVerbGET;
			string contentType = postData != null ? "application/x-www-form-urlencoded" : null;
			WebTransport.SendAsync(method, url, requestHeaders, postData, contentType, 0, _abort.Token).ContinueWith(task => {
				var response = task.Result;
				Headless.Post(() => {
					_error = response.error;
					_bytes = response.networkError ? new byte[0] : (response.body ?? new byte[0]);
					_responseHeaders = response.headers;
					_isDone = true;
				});
			});
		}

		public string url { get { return _url; } }
		public bool isDone { get { return _isDone; } }
		public float progress { get { return _isDone ? 1f : 0f; } }

		/// <summary>Null unless the download failed.</summary>
		public string error { get { return _error; } }

		public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }

		/// <summary>The body as UTF-8 text (empty until done).</summary>
		public string text { get { return _isDone ? Encoding.UTF8.GetString(_bytes) : string.Empty; } }

		public Dictionary<string, string> responseHeaders { get { return _responseHeaders; } }

		public override bool keepWaiting { get { return !_isDone; } }

		/// <summary>A clip named after the file; no sound is decoded here.</summary>
		public AudioClip GetAudioClip(bool threeD)
		{
			string name = _url;
			int slash = name.LastIndexOf('/');
			if (slash >= 0) name = name.Substring(slash + 1);
			int dot = name.LastIndexOf('.');
			if (dot > 0) name = name.Substring(0, dot);
			return AudioClip.Blank(name);
		}

		public void Dispose()
		{
			_abort.Cancel();
		}

		/// <summary>URL-escapes s as UTF-8: letters, digits and -_.!*() stay, space becomes '+', the rest %xx.</summary>
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			var result = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s)) {
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*()".IndexOf(c) >= 0) {
					result.Append(c);
				} else if (c == ' ') {
					result.Append('+');
				} else {
					result.Append('%').Append(b.ToString("x2"));
				}
			}
			return result.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
