// Stand-in of the Unity engine: UploadHandlerRaw, sends a byte array as a web request's body.
namespace UnityEngine.Networking
{
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			_data = data ?? new byte[0];
		}
	}
}
