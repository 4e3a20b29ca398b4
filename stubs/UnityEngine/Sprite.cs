// Stand-in of the Unity engine: Sprite, a rectangle of a texture shown by the UI (blank here: art is not drawn).
namespace UnityEngine {

	public class Sprite : Object {

		private Texture2D _texture;
		private Rect _rect;
		private Vector2 _pivot;

		private Sprite() {
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite._texture = texture;
			sprite._rect = rect;
			sprite._pivot = pivot;
			sprite.name = texture.name;
			return sprite;
		}

		/// <summary>A blank sprite standing in for an image that is not there.</summary>
		internal static Sprite Blank(string name) {
			Sprite sprite = Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			sprite._texture.name = name;
			return sprite;
		}

		public Texture2D texture {
			get { return _texture; }
		}

		public Rect rect {
			get { return _rect; }
		}

		public Vector2 pivot {
			get { return _pivot; }
		}

		/// <summary>Whether the sprite sits in an atlas: never here.</summary>
		public bool packed {
			get { return false; }
		}
	}
}
