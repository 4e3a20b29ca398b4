// Stand-in of the Unity engine: UploadHandler, supplies a web request's body.
using System;

namespace UnityEngine.Networking
{
	public abstract class UploadHandler : IDisposable
	{
		internal byte[] _data;

		public byte[] data { get { return _data; } }

		/// <summary>Content-Type sent with the body unless the request sets its own header.</summary>
		public string contentType { get; set; }

		public virtual void Dispose()
		{
		}
	}
}
