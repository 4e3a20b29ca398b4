// Stand-in of the Unity engine: DownloadHandlerBuffer, keeps a web response's body in memory.
namespace UnityEngine.Networking
{
	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
	}
}
