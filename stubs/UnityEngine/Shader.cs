// Stand-in of the Unity engine: Shader, a named drawing program (nothing is drawn here).
namespace UnityEngine {

	public sealed class Shader : Object {

		private Shader(string name) {
			this.name = name;
		}

		/// <summary>A shader standing for the name (shaders are not compiled here).</summary>
		public static Shader Find(string name) {
			return new Shader(name);
		}
	}
}
