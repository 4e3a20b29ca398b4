// Stand-in of the Unity engine: SceneManager, loading the scenes the host registers (Headless.RegisterScene).
namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode {
		Single,
		Additive
	}

	public static class SceneManager {

		/// <summary>
		/// Replaces the scene: every object not kept by DontDestroyOnLoad is destroyed and the scene's build
		/// runs. Called outside a frame it loads at once; during a frame, at the end of that frame.
		/// </summary>
		public static void LoadScene(string sceneName) {
			EngineLoop.RequestSceneLoad(sceneName, null);
		}

		/// <summary>Loads the scene at the start of the next frame; the operation is done then.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			AsyncOperation operation = new AsyncOperation();
			if (!EngineLoop.RequestSceneLoad(sceneName, operation)) {
				return null;
			}
			return operation;
		}

		/// <summary>Loads the scene with that build index (the order the host registered them in); Additive keeps the loaded objects.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) {
			AsyncOperation operation = new AsyncOperation();
			if (!EngineLoop.RequestSceneLoad(EngineLoop.SceneName(sceneBuildIndex), operation, mode == LoadSceneMode.Additive)) {
				return null;
			}
			return operation;
		}

		public static Scene GetActiveScene() {
			return EngineLoop.ActiveScene;
		}
	}
}
