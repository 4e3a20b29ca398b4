/*
 * A loading screen that loads a scene asynchronously, fills a weighted progress bar and cycles
 * random localized hints. The WatchProgress coroutine advances a Stage value and sums the
 * per-stage fractions times the stageParts weights until the total reaches 1. OnGameInitialized
 * and BeginWithStateLoadOnly jump to LOAD_STATE, and Hold parks the stage at NONE. OnEnable resets
 * all progress and keeps the parent object alive across scene loads; Dispose returns it to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class Loader : LazyMonoBehaviour {

	public static string levelToLoad = "NewScene";
	public static bool demoMode = false;

	private List<int> _hints;
	private Text _hintsText;
	private ProgressBar _progressBar;

	private AsyncOperation sceneLoader; // Used to hold the async operation
	private float _loadingProgress = 0f;
	/// <summary>
	/// Indices match Stage ordinals, so each slot pairs with the weight at the same index.
	/// </summary>
	private float[] _stageProgress = new float[stageParts.Length];
	private Stage _stage = Stage.START;

	/// <summary>
	/// The weights sum to 1.0, so the bar reaches full only when scene, init, state and server
	/// fractions are all 1; NONE and START weigh nothing.
	/// </summary>
	private static float[] stageParts = new float[] { 0f /*None*/, 0f /*Start*/, 0.3f /*Scene*/, 0.3f /*Init*/, 0.3f /*State*/, 0.1f /*Server*/ };

	protected override void Awake() {
		initPhase = GameEvent.Type.LOADER;
		RectTransform footer = transform.Find("Footer") as RectTransform;
		// The footer's top offset scales with the aspect ratio relative to 16:9, e.g. 1920x1080
		// gives 1, while 1024x768 gives 1.333/1.778 = 0.75.
		float aspectRatioFactor = (Screen.width * 1f / Screen.height) / (16f / 9f);
		Vector2 offsetMax = footer.offsetMax;
		offsetMax.y = offsetMax.y * aspectRatioFactor;
		footer.offsetMax = offsetMax;
		_hintsText = footer.Find("Bottom/HintsText").GetComponent<Text>();
		_progressBar = footer.Find("Bottom/ProgressBar").GetComponent<ProgressBar>();
		_progressBar.SetFormatter(new ProgressBar.PercentFormatter());
		ApplyPivotModification();
		base.Awake();
	}

	private void Start() {
		// ApplyPivotModification runs in both Awake and Start; it sets fixed values, so repeating
		// it gives the same result.
		ApplyPivotModification();
	}

	private void ApplyPivotModification() {
		RectTransform imageTransform = transform.Find("Image") as RectTransform;
		RectTransform rootTransform = this.transform as RectTransform;
		LayoutRebuilder.ForceRebuildLayoutImmediate(rootTransform);

		if (Utils.IsWideScreen()) {
			imageTransform.pivot = new Vector2(imageTransform.pivot.x, 0.88f);
			imageTransform.localScale = new Vector3(1f, 0.9f, 1f);
		}
	}

	void OnEnable() {
		// Hint indices 0 to 16; each is removed once shown, so no hint repeats within one enable.
		_hints = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
		initPhase = GameEvent.Type.LOADER;
		// A hint shows immediately and then every 4 seconds, and is hidden 3.5 seconds after it
		// appears.
		InvokeRepeating(ShowNextHint, 0, 4);
		DontDestroyOnLoad(transform.parent.gameObject);
		SoundManager soundManager = SoundManager.instance; // Just a call to force SoundManager initialization
		SetLogo();
		_progressBar.SetProgress(0);
		_loadingProgress = 0f;
		_stage = Stage.START;
		_stageProgress = new float[stageParts.Length];
		StartCoroutine(WatchProgress());

		Canvas canvas = GetComponentInParent<Canvas>();
		canvas.scaleFactor = UIController.CalculateCanvasScale(canvas);
	}

	private void PrintLoadProgress() {
		if (Utils.DEBUG_MODE) {
			Debug.LogFormat("Load progress: {0}|{1}|{2}|{3}", _stageProgress[2], _stageProgress[3], _stageProgress[4], _stageProgress[5]);
		}
	}

	void OnDisable() {
		// Nothing
	}

	private void SetLogo() {
		string locale = Utils.GetCurrentLocale();
		if (Utils.IsEmpty(locale)) {
			return;
		}
		Transform defaultLogoTransform = transform.Find("Logo/Default");
		Transform localLogoTransform = transform.Find("Logo/" + locale);
		// The default logo stays visible only when no child named after the locale exists; an
		// empty locale leaves the logos untouched.
		defaultLogoTransform.gameObject.SetActive(localLogoTransform == null);
		if (localLogoTransform != null) {
			localLogoTransform.gameObject.SetActive(true);
		}
	}

	public void Hold() {
		// In NONE the loop keeps recomputing the total, but no stage fraction changes until a
		// caller moves the stage on.
		_stage = Stage.NONE;
	}

	public void BeginWithStateLoadOnly() {
		// Marking scene and init complete puts 0.6 on the bar before state loading begins.
		_stageProgress[(int) Stage.LOAD_SCENE] = 1;
		_stageProgress[(int) Stage.INIT_SCENE] = 1;
		_stage = Stage.LOAD_STATE;
	}

	// Watches the progress of loading
	IEnumerator WatchProgress() {
		DateTime startTime = DateTime.Now;
		float progress;
		yield return null;
		while (_loadingProgress < 1f) {
			switch (_stage) {
				case Stage.NONE:
					break;

				case Stage.START:
					// StartCoroutine runs LoadLevel up to its first yield, so sceneLoader is
					// assigned before the next iteration reads it.
					_stage = Stage.LOAD_SCENE;
					StartCoroutine(LoadLevel(levelToLoad));
					break;

				case Stage.LOAD_SCENE:
					if (sceneLoader.isDone) {
						_stageProgress[(int)_stage] = 1f;
						_stage = Stage.INIT_SCENE;
					} else {
						_stageProgress[(int)_stage] = sceneLoader.progress;
					}
					break;

				case Stage.INIT_SCENE:
					// This stage ends only when OnGameInitialized switches to LOAD_STATE.
					_stageProgress[(int)_stage] = displayProgress / 100;
					break;

				case Stage.LOAD_STATE:
					float gameProgress;
					if (demoMode) {
						gameProgress = GameController.demoMode.initProgress / 100;
					} else if (GameController.introMode) {
						gameProgress = GameController.introMode.initProgress / 100;
					} else {
						gameProgress = GameSerializer.instance.initProgress / 100;
					}
					// Slots 4 and 5 are LOAD_STATE and SERVER_CONNECT; the server fraction is
					// filled here, since SERVER_CONNECT has no case of its own.
					_stageProgress[4] = gameProgress;
					if (BackendManager.instance != null) {
						_stageProgress[5] = BackendManager.instance.initProgress / 100;
					}
					break;
			}

			progress = 0f;
			// For example, a finished scene (1 × 0.3) plus init at 0.5 (0.5 × 0.3) gives 0.45.
			for (int i = 0; i < _stageProgress.Length; i++) {
				progress += _stageProgress[i] * stageParts[i];
			}
			_loadingProgress = progress;
			_progressBar.SetProgress(_loadingProgress);
			if (_loadingProgress >= 1f) {
				PrintLoadProgress();
				if (Utils.DEBUG_MODE) {
					Debug.Log("Game loaded in " + Utils.FormatTime((long)DateTime.Now.Subtract(startTime).TotalSeconds));
				}
			}
			yield return null;
		}
	}

	private enum Stage {
		NONE, // Used when resources should be loaded manually
		START,
		LOAD_SCENE,
		INIT_SCENE,
		LOAD_STATE,
		SERVER_CONNECT
	}

	IEnumerator LoadLevel(string sceneName) {
		sceneLoader = SceneManager.LoadSceneAsync(sceneName);
		yield return sceneLoader;
	}

	private void ShowNextHint() {
		// Hints stop once the list is empty or loading has finished.
		if (_hints.Count > 0 && _loadingProgress < 1f) {
			int random = UnityEngine.Random.Range(0, _hints.Count);
			_hintsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.LoadingScene.Text" + _hints[random]);
			_hints.RemoveAt(random);
			_hintsText.GetComponent<Animator>().Play("ShowHintAnimation");
			Invoke(HideHint, 3.5f);
		}
	}

	private void HideHint() {
		_hintsText.GetComponent<Animator>().Play("HideHintAnimation");
	}

	protected override void OnGameInitialized() {
		_stageProgress[(int)Stage.INIT_SCENE] = 1;
		_stage = Stage.LOAD_STATE;
	}

	public void Dispose() {
		ObjectPool.Dispose(transform.parent.gameObject, 0f);
	}

}
