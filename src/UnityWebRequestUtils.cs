using UnityEngine.Networking;

/// <summary>
/// Helpers for web requests.
/// </summary>
public static class UnityWebRequestUtils
{
	/// <summary>
	/// True when the server answered with an HTTP error status (400 and above).
	/// </summary>
	public static bool IsProtocolError(UnityWebRequest request)
	{
		return request.responseCode >= 400;
	}
}
