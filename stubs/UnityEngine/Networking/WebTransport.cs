// Stand-in of the Unity engine: the network layer under UnityWebRequest and WWW: real HTTP through HttpClient, hosts rewritten by Headless.HostMap.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	internal static class WebTransport
	{
		internal class Response
		{
			public long code;
			public string error;
			public bool networkError;
			public byte[] body;
			public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) {
			Timeout = Timeout.InfiniteTimeSpan
		};

		/// <summary>
		/// The URL the request really goes to: a host listed in Headless.HostMap is replaced by its
		/// "127.0.0.1:port", over plain http.
		/// </summary>
		internal static Uri Rewrite(string url)
		{
			var uri = new Uri(url);
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) {
				return uri;
			}
			string target;
			var map = Headless.HostMap;
			if (map != null && map.TryGetValue(uri.Host, out target)) {
				return new Uri("http://" + target + uri.PathAndQuery);
			}
			return uri;
		}

		/// <summary>Sends the request; never throws, failures come back in the response.</summary>
		internal static async Task<Response> SendAsync(string method, string url, Dictionary<string, string> headers,
			byte[] body, string contentType, int timeoutSeconds, CancellationToken abort)
		{
			var response = new Response();
			Uri uri;
			try {
				uri = Rewrite(url);
			} catch (UriFormatException) {
				response.networkError = true;
				response.error = "Malformed URL";
				return response;
			}

			if (uri.IsFile) {
				return await ReadFileAsync(uri, response);
			}
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) {
				response.networkError = true;
				response.error = "Unsupported Protocol";
				return response;
			}

			using (var timeout = new CancellationTokenSource())
			using (var linked = CancellationTokenSource.CreateLinkedTokenSource(abort, timeout.Token)) {
				if (timeoutSeconds > 0) {
					timeout.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
				}
				try {
					using (var request = new HttpRequestMessage(new HttpMethod(method), uri)) {
						string explicitType = null;
						foreach (var header in headers) {
							if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) {
								explicitType = header.Value;
							} else {
								request.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
						if (body != null) {
							request.Content = new ByteArrayContent(body);
							string type = explicitType ?? contentType;
							if (!string.IsNullOrEmpty(type)) {
								request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
							}
						}
						using (var reply = await _client.SendAsync(request, linked.Token).ConfigureAwait(false)) {
							response.code = (long)reply.StatusCode;
							foreach (var header in reply.Headers.Concat(reply.Content.Headers)) {
								response.headers[header.Key] = string.Join(", ", header.Value);
							}
							response.body = await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							if (response.code >= 400) {
								response.error = string.Format("HTTP/{0} {1} {2}", reply.Version, response.code, reply.ReasonPhrase);
							}
						}
					}
				} catch (OperationCanceledException) {
					response.networkError = true;
					response.error = abort.IsCancellationRequested ? "Request aborted" : "Request timeout";
				} catch (HttpRequestException e) {
					response.networkError = true;
					response.error = "Cannot connect to destination host";
					Debug.LogWarning("Web request to " + uri + " failed: " + (e.InnerException ?? e).Message);
				} catch (Exception e) {
					response.networkError = true;
					response.error = e.Message;
				}
			}
			return response;
		}

		private static async Task<Response> ReadFileAsync(Uri uri, Response response)
		{
			try {
				response.body = await Task.Run(() => File.ReadAllBytes(uri.LocalPath)).ConfigureAwait(false);
				response.code = 200;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				response.networkError = true;
				response.error = "Cannot connect to destination host";
			}
			return response;
		}
	}
}
