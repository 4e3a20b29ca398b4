// Stand-in of the Unity engine: Texture, the base of images; nothing is drawn here, so it keeps only its size.
namespace UnityEngine {

	public class Texture : Object {

		internal int _width;
		internal int _height;

		public virtual int width {
			get { return _width; }
		}

		public virtual int height {
			get { return _height; }
		}
	}
}
