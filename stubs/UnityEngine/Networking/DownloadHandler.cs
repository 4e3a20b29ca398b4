// Stand-in of the Unity engine: DownloadHandler, receives a web response's body.
using System;
using System.Text;

namespace UnityEngine.Networking
{
	public abstract class DownloadHandler : IDisposable
	{
		private byte[] _data;

		/// <summary>The body received, null before the response.</summary>
		public byte[] data { get { return _data; } }

		/// <summary>The body as UTF-8 text (empty before the response).</summary>
		public string text { get { return _data == null ? string.Empty : Encoding.UTF8.GetString(_data); } }

		public bool isDone { get; private set; }

		internal void Receive(byte[] body)
		{
			_data = body ?? new byte[0];
			isDone = true;
		}

		public virtual void Dispose()
		{
		}
	}
}
