// Stand-in of the Unity engine: Material, a shader with its values (kept, not drawn).
using System.Collections.Generic;

namespace UnityEngine {

	public class Material : Object {

		private Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Material(Shader shader) {
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			_floats = new Dictionary<string, float>(source._floats);
		}

		public Shader shader { get; set; }

		public void SetFloat(string name, float value) {
			_floats[name] = value;
		}
	}
}
