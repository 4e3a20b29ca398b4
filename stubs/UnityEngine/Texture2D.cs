// Stand-in of the Unity engine: Texture2D, an image of a given size (blank: pixels are not kept).
namespace UnityEngine {

	public class Texture2D : Texture {

		public Texture2D(int width, int height) {
			_width = width;
			_height = height;
		}
	}
}
