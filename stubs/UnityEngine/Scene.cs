// Stand-in of the Unity engine: Scene, a loaded scene's name and index (its order of registration).
namespace UnityEngine.SceneManagement {

	public struct Scene {

		private readonly string _name;
		private readonly int _buildIndex;

		internal Scene(string name, int buildIndex) {
			_name = name;
			_buildIndex = buildIndex;
		}

		public string name {
			get { return _name; }
		}

		public int buildIndex {
			get { return _buildIndex; }
		}
	}
}
