// Stand-in of the Unity engine: UnityWebRequestAsyncOperation, what a coroutine waits on while a web request runs.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}
}
