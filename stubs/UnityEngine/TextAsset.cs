// Stand-in of the Unity engine: TextAsset, a text or binary file loaded through Resources.
using System.Text;

namespace UnityEngine {

	public class TextAsset : Object {

		private readonly byte[] _bytes;

		internal TextAsset(string name, byte[] bytes) {
			this.name = name;
			_bytes = bytes;
		}

		public byte[] bytes {
			get { return _bytes; }
		}

		/// <summary>The bytes read as UTF-8 (without a byte order mark).</summary>
		public string text {
			get {
				int start = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, start, _bytes.Length - start);
			}
		}
	}
}
