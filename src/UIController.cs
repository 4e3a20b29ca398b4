/*
 * Owns the game's two UI canvases, the HUD and the creation of every panel and dialog, and is
 * reached through the static instance that Awake sets. Startup runs in order through the
 * LazyMonoBehaviour hooks: Awake registers the singleton, the Initialize coroutine finds the
 * canvases and wires HUD buttons, OnGameInitialized and OnGameLoaded register game events and
 * preload prefabs, and OnGamePostLoad starts the HUD show and hide cycle on input. The static
 * helpers convert points between world, screen and canvas space and depend on the canvases
 * Initialize finds. Nearly every Show method loads a prefab through ObjectPool, makes sure it
 * carries the requested Panel type in CreatePanel, and then configures and shows it in a callback,
 * so panels appear asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Wenzil.Console;

public class UIController : LazyMonoBehaviour, BackendObserver {

	public const float IPHONEX_SAFE_HORIZONTAL = 19f;
	public const float IPHONEX_SAFE_BOTTOM = 12f;

	/// <summary>
	/// Android screens taller than this are reduced to this height by CheckMaxResolution, and it is
	/// the first step DecreaseScreenResolution tries.
	/// </summary>
	public const int MAX_RESOLUTION_HEIGHT = 1080;
	/// <summary>
	/// Awake points this at the newest UIController, and every static accessor below reads through
	/// it, so they throw a NullReferenceException if no Awake has run yet.
	/// </summary>
	public static UIController instance;
	/// <summary>
	/// Delay passed to InvokeScaled before HideHUD runs. It stays 0 until OnGameInitialized reads
	/// the HIDE_HUD_DELAY game parameter.
	/// </summary>
	private int _hideHudDelay;
	private Canvas _canvas;
	private Canvas _canvas3D;
	/// <summary>
	/// Screen size recorded in Awake while no instance exists yet. CheckMaxResolution and
	/// DecreaseScreenResolution compare Screen.height against its y to tell whether the resolution
	/// has already been lowered.
	/// </summary>
	private Vector2 _originalResolution;
	private HUD _hud;
	/// <summary>
	/// Static throttle state for ShowToastMessage, shared by all callers: the time and text of the
	/// last toast actually shown.
	/// </summary>
	private static DateTime _lastToastMessageTime;
	private static string _lastToastMessageText;
	/// <summary>
	/// Static and set in Initialize from a component on this GameObject. It stays null until then.
	/// </summary>
	private static HUDItemAnimator _hudItemAnimator;
	/// <summary>
	/// Found under the main canvas and hidden in Initialize. While the tractor panel is active,
	/// CanHideHud keeps the HUD visible.
	/// </summary>
	private Transform _tractorPanel;
	private Transform _boatPanel;
	/// <summary>
	/// Counts touches that begin within a 0.6 second window. OnListenConsoleGesture toggles the
	/// console once the count passes 24.
	/// </summary>
	private int _consoleGestureCounter;

	/// <summary>
	/// Main canvas, found at the root path /Canvas in Initialize. It is null before that.
	/// </summary>
	public static Canvas canvas {
		get {
			return instance._canvas;
		}
	}

	/// <summary>
	/// Canvas found at /Canvas3D. Initialize forces it to ScreenSpaceCamera, and the HUD lives
	/// under it.
	/// </summary>
	public static Canvas canvas3D
	{
		get
		{
			return instance._canvas3D;
		}
	}

	/// <summary>
	/// Returns the same canvas as canvas3D, because the HUD object is a child of Canvas3D.
	/// </summary>
	public static Canvas canvasHUD {
		get {
			return canvas3D;
		}
	}

	/// <summary>
	/// Projects the world point to the screen with the canvas's camera, or with Camera.main when
	/// the canvas has none, and then maps that screen point into the canvas's space. The result is
	/// in pixels for an overlay canvas and a world position on the canvas plane otherwise.
	/// </summary>
	public static Vector3 WorldToCanvasPoint(Vector3 worldPoint, Canvas canvas = null) {
		if (canvas == null) {
			canvas = UIController.canvas;
		}

		// Camera.main is also null when no camera is tagged MainCamera, and the next line then
		// throws.
		Camera camera = canvas.worldCamera == null ? Camera.main : canvas.worldCamera;
		Vector3 screenPoint = camera.WorldToScreenPoint(worldPoint);
		return ScreenToCanvasPoint(screenPoint, canvas);
	}

	/// <summary>
	/// An overlay canvas, or one without a camera, already uses screen pixels, so the point comes
	/// back unchanged. Otherwise the incoming z is replaced by the canvas planeDistance so the
	/// unprojected point lands on the canvas plane. For example, (100, 200, 5) with planeDistance
	/// 10 becomes the world point 10 units in front of the camera under pixel (100, 200).
	/// </summary>
	public static Vector3 ScreenToCanvasPoint(Vector3 screenPoint, Canvas canvas = null) {
		if (canvas == null) {
			canvas = UIController.canvas;
		}

		if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null) {
			return screenPoint;
		} else {
			screenPoint.z = canvas.planeDistance;
			return canvas.worldCamera.ScreenToWorldPoint(screenPoint);
		}
	}

	/// <summary>
	/// Inverse of ScreenToCanvasPoint. In the camera branch, the returned z is the point's distance
	/// from the camera rather than 0.
	/// </summary>
	public static Vector3 CanvasToScreenPoint(Vector3 canvasPoint, Canvas canvas = null) {
		if (canvas == null) {
			canvas = UIController.canvas;
		}

		if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null) {
			return canvasPoint;
		} else {
			return canvas.worldCamera.WorldToScreenPoint(canvasPoint);
		}
	}

	/// <summary>
	/// In camera space, the canvas rect width times its x scale gives its width in world units, and
	/// dividing by Screen.width gives units per pixel. For example, width 1920 at scale 0.01 is
	/// 19.2 units; on a 1920 pixel wide screen that is 0.01 units per pixel, so 50 pixels become
	/// 0.5 units. Only the width ratio is computed, and TranslateByPixels applies it to y as well.
	/// </summary>
	public static float PixelsToCanvas(float pixels, Canvas canvas = null) {
		if (canvas == null) {
			canvas = UIController.canvas;
		}

		if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null) {
			return pixels;
		} else {
			float canvasWidthInUnits = (canvas.transform as RectTransform).rect.width * canvas.transform.localScale.x;
			return canvasWidthInUnits / Screen.width * pixels;
		}
	}

	/// <summary>
	/// In camera space the offset runs along the canvas transform's right and up axes, so it
	/// follows the canvas orientation instead of the world axes.
	/// </summary>
	public static Vector3 TranslateByPixels(Vector3 vector, Vector2 translation, Canvas canvas = null) {
		if (canvas == null) {
			canvas = UIController.canvas;
		}
		if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null) {
			return vector + (Vector3) translation;
		} else {
			return vector + canvas.transform.right * PixelsToCanvas(translation.x, canvas) + canvas.transform.up * PixelsToCanvas(translation.y, canvas); 
		}
	}

	/// <summary>
	/// Picks a UI scale from the physical screen diagonal in inches, computed as pixels divided by
	/// dpi. For example, 2048x1536 at 264 dpi gives 7.76 by 5.82 inches and a diagonal of about
	/// 9.7, so the factor is scaleFactor times 1.7. Above 10 inches the result is at least 6, and
	/// at 7 inches or less the current factor is returned unchanged.
	/// </summary>
	public static float CalculateCanvasScale(Canvas canvas) {
		if (Utils.DEBUG_MODE) {
			Debug.LogFormat("Default canvas scale: {0}", canvas.scaleFactor);
		}

		// If Screen.dpi reports 0, both divisions yield infinity, the diagonal is infinite, and
		// the largest branch is taken.
		float screenSize = Mathf.Sqrt(Mathf.Pow(Screen.width * 1f / Screen.dpi, 2) + (float) Math.Pow(Screen.height * 1f / Screen.dpi, 2));
		if (Utils.DEBUG_MODE) {
            Debug.Log("Screen size: " + screenSize);
		}
		if (screenSize > 10.0f) {
			return Mathf.Max(6, canvas.scaleFactor * 1.7f);
		}
		else if (screenSize > 7.0f) {
			return canvas.scaleFactor * 1.7f;
		} else {
			return canvas.scaleFactor;
		}
	}

	/// <summary>
	/// Integer division drops the half pixel on odd sizes, so a width of 1125 gives 562.
	/// </summary>
	public static Vector3 GetScreenCenter() {
		return new Vector3(Screen.width / 2, Screen.height / 2);
	}

	/// <summary>
	/// A newer UIController replaces the old one, and Destroy removes only the old component, not
	/// its GameObject. The original resolution is recorded only when no instance exists yet. The
	/// back button subscription is removed again in OnDestroy.
	/// </summary>
	protected override void Awake() {
		if (instance == null) {
			_originalResolution = new Vector2(Screen.width, Screen.height);
		}

		if (instance != this && instance != null) {
			Destroy(instance);
		}

		instance = this;
		InputModule.onBackPressed += OnBackPressed;

		base.Awake();
		MelvoNorCall.GetInstance().logi("UIController Awake");
	}

	/// <summary>
	/// Number of initialization steps this component reports to its LazyMonoBehaviour base.
	/// </summary>
	protected override int GetInitStepsCount() {
		return 3;
	}

	/// <summary>
	/// Coroutine that runs after Awake. GameObject.Find needs root objects named exactly Canvas and
	/// Canvas3D; if either is missing, GetComponent on null throws and initialization stops.
	/// </summary>
	protected override IEnumerator Initialize() {
		Debug.Log("UIController Initialize");
		_canvas = GameObject.Find("/Canvas").GetComponent<Canvas>();
		_canvas3D = GameObject.Find("/Canvas3D").GetComponent<Canvas>();
		// Forcing camera mode on the HUD canvas makes the coordinate helpers take their camera
		// branch for it. Camera.main fills in a missing camera.
		_canvas3D.renderMode = RenderMode.ScreenSpaceCamera;
		if (_canvas3D.worldCamera == null) {
			_canvas3D.worldCamera = Camera.main;
		}
		// Must run after both canvases are found, because it writes the same factor to each.
		AdjustCanvasesScale();
		_hud = _canvas3D.transform.Find("HUD").GetComponent<HUD>();

		yield return GetYield();

		// setup hud items
		_hudItemAnimator = GetComponent<HUDItemAnimator>();
		// The shop button works as a toggle. If a ShopPanel is on top it is dismissed; otherwise a
		// fresh shop is opened.
		Utils.SetListener(_hud.shopButton.onClick, () => {
			if (Panel.IsShowing<ShopPanel>()) {
				Panel.current.Dismiss();
			} else {
				ShowShopPanel();
			}
		});
		Utils.SetListener(_hud.settingsButton.onClick, ShowSettingsPanel);
		Utils.SetListener(_hud.socialButton.onClick, ShowSocialPanel);
		Utils.SetListener(_hud.farmersDiaryButton.onClick, ShowFarmersDiaryPanel);
		Utils.SetListener(_hud.offlineButton.onClick, ShowOfflineAlert);
		Utils.SetListener(_hud.saveFailButton.onClick, ShowDeviceStorageFullAlert);
		// Tab 2 here and tab 1 for gems match the tab mapping in ShowCurrencyShopPanel(Currency).
		// Passing true marks the shop as opened by the user.
		_hud.coinsIndicator.SetClickListener(() => {
			ShowCurrencyShopPanel(2, true);
		});
		_hud.gemsIndicator.SetClickListener(() => {
			ShowCurrencyShopPanel(1, true);
		});
		// These method groups bind to the GameController.instance that exists while Initialize
		// runs, not to whichever one exists at click time.
		Utils.SetListener(_hud.homeButton.onClick, GameController.instance.LeaveForeignFarm);
		Utils.SetListener(_hud.farmInfoButton.onClick, ShowStatsDialog);
		Utils.SetListener(_hud.reportButton.onClick, GameController.instance.ReportCurrentPlayer);
		Utils.SetListener(_hud.inviteButton.onClick, ShowInvitePlayerDialog);
		Utils.SetListener(_hud.playerLikeButton.onClick, OnLikeClick);
		// The lambda reads activeDiscount at click time, so the offer shown is whichever discount
		// is current when the button is pressed.
		Utils.SetListener(_hud.timeLimitedOfferButton.onClick, () => {
			ShowTimeLimitedOfferPanel(GameController.timeLimitedOffersManager.activeDiscount, null);
		});
		Utils.SetListener(_hud.farmLoveButton.onClick, ShowAnimalsPanel);

		// Each source is a lambda that the badge counter evaluates later, so counts reflect state
		// at update time. Boolean flags contribute 1 or 0, and the two friend request sources
		// contribute their counts directly.
		_hud.socialButton.badgeCounter.notificationSources += (() => { return GameController.likesController.hasLikesToClaim ? 1 : 0; });
		_hud.socialButton.badgeCounter.notificationSources += (() => { return GlobalEventMetrics.instance.requiresAttention ? 1 : 0; });
		_hud.socialButton.badgeCounter.notificationSources += (() => { return GameController.playerManager.facebook.requiresAttention ? 1 : 0; });
		_hud.socialButton.badgeCounter.notificationSources += (() => { return GameController.socialListsManager.newAcceptedFriendRequestsCount; });
		_hud.socialButton.badgeCounter.notificationSources += (() => { return GameController.socialListsManager.newIncomingFriendRequestCount; });

		// Both input panels are looked up by name under the main canvas and start hidden. A
		// missing child makes the SetActive call throw.
		_tractorPanel = _canvas.transform.Find("TractorInputPanel");
		_tractorPanel.gameObject.SetActive(false);
		_boatPanel = _canvas.transform.Find("FishingInputPanel");
		_boatPanel.gameObject.SetActive(false);

		// The console gesture listener is subscribed only when the console is enabled, and
		// OnDestroy unsubscribes it under the same condition.
		if (Utils.consoleEnabled) {
			InputModule.onInputStart += OnListenConsoleGesture;
		}

		// The resolution is settled before the terms of service check. When terms are pending,
		// initialization does not finish until the acceptance panel has been shown and closed.
		yield return CheckMaxResolution();
		if (Utils.IsCurrentTosAccepted() == false) {
			yield return ShowTOSAcceptPanel();
		}
		yield return GetYield();
	}

	/// <summary>
	/// Skips the work if the main canvas is already destroyed. Otherwise it scales from the main
	/// canvas's current factor and gives both canvases the same value so they line up.
	/// </summary>
	private void AdjustCanvasesScale() {
		if (Utils.IsDestroyed(_canvas)) {
			return;
		}

		float scaleFactor = CalculateCanvasScale(_canvas);
		_canvas.scaleFactor = scaleFactor;
		_canvas3D.scaleFactor = scaleFactor;
	}

	/// <summary>
	/// On Android, a screen taller than 1080 is lowered to 1080; for example, 2560x1440 becomes
	/// 1920x1080. In every other case the coroutine waits frame by frame until Screen.height equals
	/// the height recorded in Awake.
	/// </summary>
	private IEnumerator CheckMaxResolution() {
		if (Application.platform == RuntimePlatform.Android && Screen.height > MAX_RESOLUTION_HEIGHT) {
			SetScreenResolution(MAX_RESOLUTION_HEIGHT);
		} else {
			while (Screen.height != _originalResolution.y) {
				yield return null;
			}
		}

		if (Utils.DEBUG_MODE) {
			Debug.LogFormat("Running in resolution: {0}x{1}", Screen.width, Screen.height);
		}
	}

	/// <summary>
	/// Reverses the input subscriptions made in Awake, Initialize and OnGamePostLoad. Intro and
	/// level events are cleared by event type, because the intro listeners are lambdas with no kept
	/// reference. Panel.OnReloadGame runs last.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy();
		InputModule.onInputStart -= ShowHUDAction;
		InputModule.onInputEnd -= HideHUDAction;
		InputModule.onBackPressed -= OnBackPressed;
		if (Utils.consoleEnabled) {
			InputModule.onInputStart -= OnListenConsoleGesture;
		}

		// Covers the listeners registered in OnGameInitialized and the FARM_LEVEL listener
		// registered in OnGameLoaded.
		Events.UnregisterAll(
			GameEvent.Type.INTRO_STARTED,
			GameEvent.Type.INTRO_FINISHED,
			GameEvent.Type.FARM_LEVEL
		);

		Events.Unregister(RefreshSocialButtonBadge,
				GameEvent.Type.PLAYER_LIKED,
				GameEvent.Type.PLAYER_LIKE_CLAIMED,
				GameEvent.Type.MEDAL_GIVEN,
				GameEvent.Type.RELATIONSHIPS_LOADED,
				GameEvent.Type.RELATIONSHIP_CHANGED);

		Panel.OnReloadGame();
	}

	/// <summary>
	/// Removing each handler before adding it keeps exactly one subscription, even if this hook
	/// runs more than once.
	/// </summary>
	protected override void OnGamePostLoad() {
		base.OnGamePostLoad();
		InputModule.onInputStart -= ShowHUDAction;
		InputModule.onInputStart += ShowHUDAction;
		InputModule.onInputEnd -= HideHUDAction;
		InputModule.onInputEnd += HideHUDAction;
		// Starts the first hide timer right away, so the HUD fades if no input arrives within the
		// configured delay.
		HideHUDAction(0, false);

		// On the first load, the intro image fades in, and 0.3 s later the camera plays its
		// welcome zoom unless an intro mode has taken over. On later loads, the visitor UI is
		// turned on when the current farm is not the local player's.
		if (GameController.isInitialGameLoad) {
			GameObject introImage = _canvas.transform.Find("IntroImage").gameObject;
			introImage.SetActive(true);
			introImage.GetComponent<IntroImageFadeInOutEffect>().Show(false);

			Invoke(() => {
				if (GameController.introMode == null) {
					CameraController.instance.WelcomeZoom();
				}
			}, 0.3f);

		} else {
			PlayerManager playerManager = GameController.playerManager;
			hud.SetVisitorUIEnabled(playerManager.currentPlayer, !playerManager.IsCurrentPlayerMe());
		}

		// Refreshed after either branch so the badge reflects the sources registered in
		// Initialize.
		hud.socialButton.UpdateBadge();

	}

	/// <summary>
	/// Acts only while the height still equals the original and is above 720. Heights above 1080
	/// drop to 1080, and heights from 721 to 1080 drop to 720; for example, 1440 becomes 1080 and
	/// 900 becomes 720. Once the new height takes effect the first check fails, so later calls do
	/// nothing.
	/// </summary>
	public void DecreaseScreenResolution() {
		bool isRunningInMaxResolution = Screen.height == _originalResolution.y && Screen.height > 720;
		if (isRunningInMaxResolution) {
			int minResolution = MAX_RESOLUTION_HEIGHT;
			if (Screen.height <= minResolution) {
				minResolution = 720;
			}
			SetScreenResolution(minResolution);
		}
	}

	/// <summary>
	/// Keeps the aspect ratio and rounds the width up. Both canvas scale factors are multiplied by
	/// the new/old height ratio so UI elements keep their size on screen. For example, going from
	/// 1440 to 1080 gives a factor of 0.75, so scale 2 becomes 1.5.
	/// </summary>
	public void SetScreenResolution(int height) {
		float factor = height * 1f / Screen.height;
		float aspectRatio = Screen.width * 1f / Screen.height;
		int width = Mathf.CeilToInt(height * aspectRatio);
		Screen.SetResolution(width, height, Screen.fullScreen);
		float scaleFactor = _canvas.scaleFactor * factor;
		_canvas.scaleFactor = scaleFactor;
		_canvas3D.scaleFactor = scaleFactor;
		if (Utils.DEBUG_MODE) {
			Debug.LogFormat("Changing screen resolution to {0}x{1}", width, height);
		}
	}

	/// <summary>
	/// Listener for the start of any input. The first counted call opens a 0.6 s window, and each
	/// touch in the Began phase adds one, so held fingers are not counted again. The check runs
	/// before counting, so the toggle happens on the next input after the 25th new touch. With
	/// mouse input touchCount is 0, so the counter never grows.
	/// </summary>
	private void OnListenConsoleGesture(int pointerId) {
		if (_consoleGestureCounter > 24) {
			ResetConsoleGesture();
			// The true argument lets GetComponentInChildren find the console even while its
			// GameObject is inactive.
			_canvas.GetComponentInChildren<ConsoleUI>(true).ToggleConsole();
		} else {
			if (_consoleGestureCounter == 0) {
				this.Invoke(ResetConsoleGesture, 0.6f);
			}

			// increase only if it's a new touch, not a holding
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.GetTouch(i).phase == TouchPhase.Began) {
					_consoleGestureCounter++;
				}
			}
		}
	}

	/// <summary>
	/// Back first closes the top panel. Only when no panel is showing does it offer to quit, and
	/// confirming calls Application.Quit.
	/// </summary>
	private void OnBackPressed() {
		if (Panel.IsShowing<Panel>()) {
			Panel.DismissCurrent(false);
		} else {
			// if it's on the farm, ask to leave the game
			ShowQuitGamePanel(d => {
				MelvoNorCall.GetInstance().logi("UIController OnBackPressed Application.Quit()");
				Application.Quit();
				return true;
			});
		}
	}

	private void ResetConsoleGesture() {
		_consoleGestureCounter = 0;
	}

	/// <summary>
	/// The HUD may fade only after the game is loaded, when GameController allows it, while no
	/// input is held, when no panel is open and while the tractor panel is hidden.
	/// </summary>
	bool CanHideHud() {
		return isGameLoaded && GameController.instance.canHideHUD &&
			!InputModule.instance.HasInput() && !Panel.IsShowing<Panel>() &&
			!_tractorPanel.gameObject.activeSelf;
	}

	/// <summary>
	/// Any input start reveals the HUD over 0.3 s and cancels a pending hide, so the HUD stays up
	/// while the user interacts.
	/// </summary>
	void ShowHUDAction(int pointerId) {
		if (!_hud.isShowing) {
			_hud.AnimateVisibility(true, 0.3f);
		}
		CancelInvoke(HideHUD);
	}

	/// <summary>
	/// Each input end restarts the hide timer instead of stacking timers.
	/// </summary>
	void HideHUDAction(int pointerId, bool canceled) {
		CancelInvoke(HideHUD);
		InvokeScaled(HideHUD, _hideHudDelay);
	}

	/// <summary>
	/// Conditions are checked again when the timer fires. If hiding is not allowed yet, the HUD
	/// stays up until a later input end schedules another attempt. The fade takes 2 s.
	/// </summary>
	void HideHUD() {
		if (CanHideHud()) {
			_hud.AnimateVisibility(false, 2.0f);
		}
	}

	/// <summary>
	/// Per-prefab callback required by ObjectPool.Preload. It takes no action.
	/// </summary>
	private void OnPrefabPreload(GameObject prefab) {
	}

	/// <summary>
	/// Reads the hide delay here, so HUD hiding uses 0 until this hook runs. The intro events hide
	/// the whole HUD object for the intro and bring it back afterwards.
	/// </summary>
	protected override void OnGameInitialized() {
		HandleVipUI();
		_hideHudDelay = Params.GetGeneralGameParam<int>("HIDE_HUD_DELAY");
		Events.Register((e) => {
			SetHUDVisibility(false);
		}, GameEvent.Type.INTRO_STARTED);
		Events.Register((e) => {
			_hud.HideAttention();
			SetHUDVisibility(true);
		}, GameEvent.Type.INTRO_FINISHED);
	}

	/// <summary>
	/// The welcome UI is shown only at farm level 0. The social badge listeners registered here are
	/// the ones OnDestroy removes by handler reference. The preload list covers panels and items
	/// opened through the methods below.
	/// </summary>
	protected override void OnGameLoaded() {
		_hud.UpdateCurrencyValues();
		_hud.SetWelcomeUIEnabled(GameController.farmLevel == 0);
		Events.Register(OnNewLevel, GameEvent.Type.FARM_LEVEL);
		Events.Register(RefreshSocialButtonBadge, 
			                GameEvent.Type.PLAYER_LIKED, 
			                GameEvent.Type.PLAYER_LIKE_CLAIMED, 
			                GameEvent.Type.MEDAL_GIVEN, 
			                GameEvent.Type.RELATIONSHIPS_LOADED, 
			                GameEvent.Type.RELATIONSHIP_CHANGED);

		ObjectPool.Preload<GameObject>(OnPrefabPreload, new string[] {
			Prefabs.UI_SHOP_PANEL,
			Prefabs.UI_SHOP_ITEM,
			Prefabs.UI_PRODUCING_ANIMAL_INFO_PANEL,
			Prefabs.UI_PET_INFO_PANEL,
			Prefabs.UI_ANIMAL_BUILDING_INFO_PANEL,
			Prefabs.UI_QUEUED_PRODUCTION_BUILDING_PANEL,
			Prefabs.UI_STORAGE_INFO_PANEL,
			Prefabs.UI_ALERT_DIALOG,
			Prefabs.UI_ORDERS_BOARD_PANEL,
			Prefabs.UI_HOME_PANEL,
			Prefabs.UI_ANIMALS_PANEL,
			Prefabs.UI_NEW_FARM_LEVEL_PANEL,
			Prefabs.UI_SETTINGS_VIEW,
			Prefabs.UI_STATS_VIEW,
			Prefabs.UI_CURRENCY_PANEL,
			Prefabs.UI_IAPS_SPECIAL_OFFER_VIEW,
			Prefabs.UI_IAPS_SPECIAL_PACK_VIEW,
			Prefabs.UI_COLLECTIBLES_PANEL,
			Prefabs.UI_COLLECTIBLE_LIST_ITEM,
			Prefabs.UI_ACHIEVEMENTS_INFO_PANEL,
			Prefabs.UI_ACHIEVEMENT_ITEM,
			Prefabs.UI_FARMERS_DIARY_PANEL,
			Prefabs.UI_FARMERS_DIARY_FRONT,
			Prefabs.UI_FARMERS_DIARY_PLAYER_PAGE,
			Prefabs.UI_NEWSPAPER_SHEET,
			Prefabs.UI_ADS_PANEL,
			Prefabs.UI_FARMERS_DIARY_STATS_PAGE,
			Prefabs.UI_FARMERS_DIARY_WEATHER_PAGE,
			Prefabs.UI_FARMERS_DIARY_DUTIES_PAGE,
			Prefabs.UI_FARMERS_DIARY_ATLAS_PAGE,
			Prefabs.UI_SOCIAL_PANEL
		});
	}

	/// <summary>
	/// Registers this object as a BackendObserver, so backend reachability switches the social
	/// button on and off.
	/// </summary>
	protected override void OnBackendInitialized() {
		BackendManager.instance.RegisterCallbacks(this);
	}

	public void OnBackendAvailable() {
		_hud.SetSocialButtonEnabled(true);

	}

	public void OnBackendUnreachable() {
		_hud.SetSocialButtonEnabled(false);
	}

	/// <summary>
	/// Reached on the FARM_LEVEL event. Level 1 removes the welcome UI, and reaching socialMinLevel
	/// enables the social button.
	/// </summary>
	private void OnNewLevel(GameEvent ev) {
		int level = GameController.farmLevel;
		if (level == 1) {
			_hud.SetWelcomeUIEnabled(false);
		}

		if (level == GameController.socialMinLevel) {
			_hud.SetSocialButtonEnabled(true);
		}

		// At levels 8, 11 and 15, when that feature flag is set and the player is not logged in
		// there, the login is flagged as needing attention, which feeds one of the badge sources.
		if (Utils.FACEBOOK_AVAILABLE) {
			switch (GameController.farmLevel) {
				case 8:
				case 11:
				case 15:
					if (GameController.playerManager.IsLoggedToFacebook() == false) {
						GameController.playerManager.facebook.requiresAttention = true;
						RefreshSocialButtonBadge(ev);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Each call schedules its own delayed update, so several events in one frame cause several
	/// badge refreshes.
	/// </summary>
	private void RefreshSocialButtonBadge(GameEvent ev) {
		// If it gets called immediatly, sometimes the badge is not updated
		Invoke(() => {
			hud.socialButton.UpdateBadge();
		}, 0.05f);
	}

	/// <summary>
	/// Liking needs the backend. The amount returned by the likes controller drives the HUD's like
	/// feedback.
	/// </summary>
	public void OnLikeClick() {
		if (BackendManager.IsBackendAvailable) {
			int amount = GameController.likesController.LikeCurrentPlayer();
			_hud.OnPlayerLiked(amount);
		} else {
			ShowOfflineAlert();
		}
	}

    #region HUD panels

    /// <summary>
    /// Resolves the sprite path from the type with GetSpriteName and then loads it as below.
    /// </summary>
    public static void DisplaySprite(System.Type type, Image image) {
		DisplaySprite(GetSpriteName(type), image);
	}

	/// <summary>
	/// A dynamic (non-packed) sprite on the image is handed to ObjectPool before loading. When the
	/// new sprite arrives, whether at once or later, the image is enabled, the sprite is named
	/// after its path, the old sprite is released through RemoveSprite, and the new one is
	/// assigned.
	/// </summary>
	public static void DisplaySprite(string path, Image image) {
		if (image.sprite != null) {
            if (!Utils.IsPacked(image.sprite))
            {
                ObjectPool.Register(image.sprite);
            }
		}

		GetSprite(path, (s) => {
			if (!image.enabled) {
				image.enabled = true;
			}
			s.name = path;
			RemoveSprite(image);
			image.sprite = s;
		});
	}

	/// <summary>
	/// Non-packed sprites are always disposed and cleared. A packed sprite is cleared only when
	/// dynamicOnly is false, so RemoveSprite(image, true) leaves packed sprites in place.
	/// </summary>
	public static void RemoveSprite(Image image, bool dynamicOnly = false) {
        bool dynamicSprite = image.sprite != null && !Utils.IsPacked(image.sprite);

		if (dynamicSprite) {
			ObjectPool.DisposeOrDestroy(image.sprite);
		}

		// If it's using a Dynamic Sprite, it's more clear to destroy it anyway
		if (dynamicSprite || !dynamicOnly) {
			image.sprite = null;
		}
	}

	/// <summary>
	/// Synchronous lookup: DynamicResources first, then ObjectPool.GetObject with the same path.
	/// </summary>
	public static Sprite GetSprite(string path) {
		// Dynamic resources has a highet priority
		Sprite sprite = DynamicResources.instance.GetSprite(path);
		if (sprite == null) {
			sprite = ObjectPool.GetObject<Sprite>(path);
		}
		return sprite;
	}

	/// <summary>
	/// A DynamicResources hit calls the callback synchronously, before this method returns. A miss
	/// hands the path to ObjectPool.GetObjectAsync, which calls back later.
	/// </summary>
	public static void GetSprite(string path, Action<Sprite> callback) {
		// Dynamic resources has a highet priority
		Sprite sprite = DynamicResources.instance.GetSprite(path);
		if (sprite != null) {
			callback.Invoke(sprite);
		} else {
			sprite = DynamicResources.instance.GetSprite(path);
			ObjectPool.GetObjectAsync<Sprite>(path, callback);
		}
	}

	public static void GetSprite(System.Type type, Action<Sprite> callback) {
		GetSprite(GetSpriteName(type), callback);
	}

	public static Sprite GetSprite(System.Type type) {
		return GetSprite(GetSpriteName(type));
	}

	/// <summary>
	/// A name registered in DynamicResources is returned as is. Otherwise the first matching base
	/// type picks the folder, so the order of the checks matters: Toy and Wearable come before the
	/// general Product case, and abstract types or AbstractProduct map to RandomProduct. For
	/// example, a Building subclass named Barn gives Sprites/Buildings/Barn/Barn1. Types matching
	/// none of the checks fall back to their bare name.
	/// </summary>
	public static string GetSpriteName(System.Type type) {
		if(DynamicResources.instance.Contains(type.Name))
		{
			return type.Name;
		}
		string path;
		if (typeof(Building).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Buildings/{0}/{0}1", type.Name);
		} else if (typeof(Toy).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Products/Toys/{0}", type.Name);
		} else if (typeof(Wearable).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Products/Wearables/{0}", type.Name);
		} else if (typeof(Fish).IsAssignableFrom(type) || typeof(FishingRod).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Fish/{0}", type.Name);
		} else if (type.IsAbstract || typeof(AbstractProduct).IsAssignableFrom(type)) {
			path = "RandomProduct";
		} else if (typeof(Product).IsAssignableFrom(type) || typeof(Producable).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Products/{0}", type.Name);
		} else if (typeof(Miscelanous).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Decorations/Miscelanous/{0}", type.Name);
		} else if (typeof(PathFence).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Decorations/PathFence/{0}", type.Name);
		} else if (typeof(Plant).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Decorations/Plant/{0}", type.Name);
		} else if (typeof(Animal).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Animals/{0}", type.Name);
		} else if (typeof(PetHouse).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Animals/Houses/{0}", type.Name);
		} else if (typeof(CollectibleItem).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Collectibles/{0}", type.Name);
		} else if (typeof(WeatherController.WeatherType).IsAssignableFrom(type)) {
			path = String.Format("Sprites/Weather/{0}", type.Name);
		} else {
			path = type.Name;
		}

		return path;
	}

	/// <summary>
	/// True when the input module reports UI input, or when the top panel reports a pointer over
	/// it.
	/// </summary>
	public static bool HasUIInput() {
		bool inputPressed = InputModule.instance.HasUIInput();
		if (!inputPressed && Panel.IsShowing<Panel>()) {
			inputPressed = Panel.current.HasPointer(true);
		}
		return inputPressed;
	}

	/// <summary>
	/// Expects a child named Dim with a CanvasDim component on the chosen canvas, which is the main
	/// canvas by default.
	/// </summary>
	public void SetDimmedBackground(bool dimmed, Canvas canvas = null) {
		if (canvas == null) {
			canvas = _canvas;
		}
		canvas.transform.Find("Dim").GetComponent<CanvasDim>().SetVisible(dimmed);
	}

	/// <summary>
	/// The null camera argument treats the rectangle as overlay UI, and the test uses the current
	/// mouse position.
	/// </summary>
	public static bool IsPointerOnPanel(RectTransform panel) {
		return RectTransformUtility.RectangleContainsScreenPoint(panel, Input.mousePosition, null);
	}

	/// <summary>
	/// Shortcut with no parent, no dim and the parent hidden.
	/// </summary>
	public void ShowPanel<T>(string prefabID, object obj) where T : Panel {
		ShowPanel<T>(prefabID, obj, null);
	}

	public void ShowPanel<T>(string prefabID, object obj, Panel parent) where T : Panel {
		ShowPanel<T>(prefabID, obj, parent, false);
	}

	/// <summary>
	/// Loads the prefab through CreatePanel and then shows the panel with the object, parent, hide
	/// flag and dim flag.
	/// </summary>
	public void ShowPanel<T>(string prefabID, object obj, Panel parent, bool dimmed, bool hideParent = true) where T : Panel {
		CreatePanel(prefabID, typeof(T), (p) => {
			p.Show(obj, parent, hideParent, dimmed);
		});
	}

	/// <summary>
	/// Typed wrapper that hands the callback the panel cast to T.
	/// </summary>
	public Coroutine CreatePanel<T>(string prefabID, Action<T> callback) {
		return CreatePanel(prefabID, typeof(T), (p) => {
			callback.Invoke(p.Cast<T>());
		});
	}

	/// <summary>
	/// Loads the prefab asynchronously. The Panel component must be exactly panelType: a missing
	/// one is added, and one of any other type, including a base or derived type, is destroyed and
	/// replaced. OnBeforeShow runs before the caller's callback, and panelName records the prefab
	/// path that IsShowing compares against.
	/// </summary>
	public Coroutine CreatePanel(string prefabName, System.Type panelType, Action<Panel> callback) {
		return ObjectPool.GetObjectAsync<GameObject>(prefabName, (obj) => {
			Panel panel = obj.GetComponent<Panel>();

			if (panel == null) {
				panel = obj.AddComponent(panelType) as Panel;
			}

			if (panel.GetType() != panelType) {
				Destroy(panel);
				panel = obj.AddComponent(panelType) as Panel;
			}

			panel.OnBeforeShow();

            MelvoNorCall.GetInstance().logi("UIController CreatePanel prefabName:" + prefabName + ", panelType:" + panelType);
            MelvoNorCall.GetInstance().showadsInterval("intervalviewshow", "UIController CreatePanel prefabName:" + prefabName + ", panelType:" + panelType);
			
			panel.panelName = prefabName;
			callback.Invoke(panel);
		});
	}

	/// <summary>
	/// Yield instruction that keeps waiting while the panel is still loading, since _panel is null
	/// until Callback runs, and while the panel's GameObject is active.
	/// </summary>
	public class WaitForPanelClose : CustomYieldInstruction {
		private Panel _panel;

		public void Callback(Panel panel) {
			_panel = panel;
		}

		public override bool keepWaiting {
			get {
				return _panel == null || _panel.gameObject.activeSelf;
			}
		}
	}

    /// <summary>
    /// Returns immediately. The caller yields on the result to wait until the panel has both
    /// appeared and closed.
    /// </summary>
    public WaitForPanelClose ShowAndWaitForPanelClose<T>(string prefabName, object obj, Panel parent, bool hideParent, bool dimmed) where T : Panel {
        MelvoNorCall.GetInstance().logi("UIController ShowAndWaitForPanelClose prefabName:" + prefabName);

		WaitForPanelClose wait = new WaitForPanelClose();
		CreatePanel<T>(prefabName, (p) => {
			p.Show(obj, parent, hideParent, dimmed);
			wait.Callback(p);
		});
		return wait;
	}

	/// <summary>
	/// Shown without a parent and without dimming, and Initialize waits on it when the current
	/// terms are not accepted.
	/// </summary>
	public WaitForPanelClose ShowTOSAcceptPanel() {
		return ShowAndWaitForPanelClose<TosAcceptPanel>(Prefabs.UI_TOS_ACCEPT_PANEL, null, null, false, false);
	}

	/// <summary>
	/// A conflict panel that is already on top is dismissed first, so at most one is stacked.
	/// </summary>
	public void ShowCloudStateConflictPanel(CloudSerializationProvider provider) {
		if (Panel.IsShowing<CloudSaveConflictPanel>()) {
			Panel.current.Dismiss();
		}
		ShowPanel<CloudSaveConflictPanel>(Prefabs.UI_CLOUD_SAVE_CONFLICT_PANEL, provider, null, dimmed: true);
	}

	/// <summary>
	/// Two nested loads: the stats view prefab first, then the dialog that hosts it with the
	/// current player's name in the title.
	/// </summary>
	public void ShowStatsDialog() {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_STATS_VIEW, (go) => {
			GameStatsView statsView = go.GetComponent<GameStatsView>();
			CreatePanel<Dialog>(Prefabs.UI_DIALOG, (dialog) => {
				dialog.SetTitle(GameController.playerManager.currentPlayer.name + " stats")
					.SetContentView(statsView)
					.Show(GameController.stats);
			});
		});
	}

	/// <summary>
	/// The confirm action passes the checked option index to the caller, then shows a thank-you
	/// alert.
	/// </summary>
	public void ShowReportDialog(Action<int> callback) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_REPORT_PLAYER_VIEW, (go) => {
			ReportPlayerView view = go.GetComponent<ReportPlayerView>();
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (dialog) => {
				dialog.AddCallback(d => {
					callback.Invoke(view.GetCheckedOptionIndex());
					ShowAlert(Utils.GetLocalized("Panel.Report.Thanks"));
					return true;
				}).SetTitle(Utils.GetLocalized("Panel.Report.Title")).SetContentView(view).Show(GameController.stats);
			});
		});
	}

	/// <summary>
	/// The player is captured when the button is pressed, before the asynchronous loads, so the
	/// dialog targets that player.
	/// </summary>
	public void ShowInvitePlayerDialog() {
		if (BackendManager.IsBackendAvailable) {
			Player player = GameController.playerManager.currentPlayer;
			ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_INVITE_PLAYER_VIEW, (go) => {
				InvitePlayerView view = go.GetComponent<InvitePlayerView>();
				CreatePanel<Dialog>(Prefabs.UI_DIALOG, (dialog) => {
					dialog.SetTitle("Invite player")
						.SetContentView(view)
						.Show(player);
				});
			});
		} else {
			ShowOfflineAlert();
		}
	}

	public void ShowFarmStatePanel(Exception exception) {
		ShowPanel<FarmStateErrorPanel>("Prefabs/UI/FarmStateErrorPanel", exception);
	}

	/// <summary>
	/// Compares against the panelName that CreatePanel stores, so only panels created through
	/// CreatePanel can match.
	/// </summary>
	public bool IsShowing(string panelName) {
        return Panel.current != null && panelName.Equals(Panel.current.panelName) && Panel.current.IsShowing();
	}

	/// <summary>
	/// A building with no panel type only logs a message. Tapping the building whose panel is
	/// already showing does nothing. In both cases the callback is not called. For an AdBuilding
	/// the third Show argument, the one ShowPanel fills with hideParent, is true.
	/// </summary>
	public void ShowBuildingInfoPanel(Building building, Action<Panel> callback) {
		if (building.GetPanelType() == null) {
			Debug.Log(building.buildingName + " doesn't implement info panel");
		} else {
            if (Panel.current != null && Panel.current.IsShowing() && Panel.current.contextObject == building) {
				return;
			}
			CreatePanel(building.GetPanelPrefab(), building.GetPanelType(), (p) => {
				p.Show(building, null, building is AdBuilding);
				callback.Invoke(p);
			});
		}
	}

	public void ShowNectarSourceInfoPanel(NectarSource nectarSource, Action<Panel> callback) {
		CreatePanel(Prefabs.UI_NECTAR_SOURCE_INFO_PANEL, typeof(NectarSourceInfoPanel), (p) => {
			p.Show(nectarSource);
			callback.Invoke(p);
		});
	}

	/// <summary>
	/// The dismiss listener is attached before Show so it is in place for the panel's whole
	/// lifetime.
	/// </summary>
	public void ShowLureSelectionPanel(FishingBoat boat, Action<Panel> dismissListener) {
		CreatePanel<LureSelectionPanel>("Prefabs/UI/LureSelectionPanel", p => {
			if (dismissListener != null) {
				p.AddDismissListener(dismissListener);
			}
			p.Show(boat);
		});
	}

	/// <summary>
	/// Does nothing when an AnimalInfoPanel for this animal is already on top. Pets get the pet
	/// panel, and every other animal goes through the producing-animal panel.
	/// </summary>
	public void ShowAnimalInfoPanel(FarmAnimal animal, Panel parent) {
		if (Panel.IsShowing<AnimalInfoPanel>() && Panel.current.contextObject == animal) {
			return;
		}

		if (animal is Pet) {
			ShowPanel<PetInfoPanel>(Prefabs.UI_PET_INFO_PANEL, animal, parent);
		} else {
			ShowProducingAnimalPanel(animal as ProducingAnimal, parent);
		}
	}

	/// <summary>
	/// Skips reopening when a ProducingAnimalPanel for the same animal is already showing.
	/// </summary>
	public void ShowProducingAnimalPanel(ProducingAnimal animal, Panel parent) {
		if (Panel.IsShowing<ProducingAnimalPanel>() && Panel.current.contextObject == animal) {
			return;
		}
		ShowPanel<ProducingAnimalPanel>("Prefabs/UI/ProducingAnimalPanel", animal, parent);
	}

	public void ShowDecorationInfoPanel(Decoration decoration, Panel parent) {
		ShowPanel<DecorationInfoPanel>("Prefabs/UI/DecorationInfoPanel", decoration, parent);
	}

	public void ShowPetHouseInfoPanel(PetHouse petHouse) {
		ShowPanel<PetHouseInfoPanel>("Prefabs/UI/BuildingPanels/PetHouseInfoPanel", petHouse);
	}

	/// <summary>
	/// Each hint panel loads its content view prefab first, then the hint panel, sets its texts and
	/// shows it. Here the header is formatted with the hours until the daily reward, and the second
	/// hint appends a literal h to the localized wait text before String.Format fills in the hours.
	/// </summary>
	public void ShowLoveHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_LOVE_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
            
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(String.Format(Utils.GetLocalized("HintsPanel.LoveInfo.Header"), GameController.farmLoveController.hoursToDailyReward))
					.SetTitle(Utils.GetLocalized("HintsPanel.LoveInfo.Title"))
					.SetHint1(Utils.GetLocalized("UI.Collect"))
					.SetHint2(String.Format(Utils.GetLocalized("UI.Wait") + "h", GameController.farmLoveController.hoursToDailyReward))
					.SetHint3(Utils.GetLocalized("UI.ClaimReward"))
					.Show(animate, parent);
			});
		});
	}

	/// <summary>
	/// The feed and collect hints share one view prefab and the 3D hint panel, and differ only in
	/// their texts and the animation variant passed to Show.
	/// </summary>
	public void ShowAnimalFeedHintPanel(Panel parent) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_ANIMAL_FEED_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel3D>(Prefabs.UI_HINTS_PANEL_3D, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.AnimalFeedInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.AnimalFeedInfo.Title"))
					.Show(AnimalFeedInfoView.Variant.AnimalFeedAnimation, parent);
			});
		});
	}

	public void ShowAnimalCollectHintPanel(Panel parent) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_ANIMAL_FEED_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel3D>(Prefabs.UI_HINTS_PANEL_3D, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.AnimalCollectInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.AnimalCollectInfo.Title"))
					.Show(AnimalFeedInfoView.Variant.AnimalCollectAnimation, parent);
			});
		});
	}

	/// <summary>
	/// Uses the same header and title keys as ShowFieldsHintPanel, but loads the sowing view
	/// prefab.
	/// </summary>
	public void ShowFieldsSowHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_FIELDS_SOW_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel3D>(Prefabs.UI_HINTS_PANEL_3D, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.FieldsInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.FieldsInfo.Title"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowFieldsHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_FIELDS_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel3D>(Prefabs.UI_HINTS_PANEL_3D, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.FieldsInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.FieldsInfo.Title"))
				.Show(animate, parent);
			});
		});
	}

	public void ShowBuildingsHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_BUILDINGS_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.BuildingsInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.BuildingsInfo.Title"))
					.SetHint1(Utils.GetLocalized("UI.Build"))
					.SetHint2(Utils.GetLocalized("UI.CollectCards"))
					.SetHint3(Utils.GetLocalized("UI.Upgrade"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowRelationshipBonusHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_RELATIONSHIP_BONUS_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.RelationshipBonusInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.RelationshipBonusInfo.Title"))
					.SetHint1(Utils.GetLocalized("UI.DoQuests"))
					.SetHint2(Utils.GetLocalized("UI.BuildRelationship"))
					.SetHint3(Utils.GetLocalized("UI.GetGifts"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowAnimalGadgetsHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_ANIMAL_GADGETS_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.AnimalGadgetsInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.AnimalGadgetsInfo.Title"))
					.SetHint1(Utils.GetLocalized("UI.CollectCards"))
					.SetHint2(Utils.GetLocalized("UI.UnlockGadgets"))
					.SetHint3(Utils.GetLocalized("UI.StyleAnimals"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowToolsHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_TOOLS_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.ToolsInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.ToolsInfo.Title"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowWellHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_WELL_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.WellInfo.Header"))
					.SetTitle(Utils.GetLocalized("HintsPanel.WellInfo.Title"))
					.SetHint1(Utils.GetLocalized("UI.TakeWater"))
					.SetHint2(Utils.GetLocalized("UI.WaterTrees"))
					.SetHint3(Utils.GetLocalized("UI.CollectFruits"))
					.Show(animate, parent);
			});
		});
	}

	/// <summary>
	/// Both parameters have defaults, so this can be called with no arguments. The header is left
	/// empty.
	/// </summary>
	public void ShowTractorHintPanel(Panel parent = null, bool animate = true) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_TRACTOR_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(string.Empty)
					.SetTitle(Utils.GetLocalized("Building.Tractor"))
					.SetHint1(Utils.GetLocalized("UI.RepairTractor"))
					.SetHint2(Utils.GetLocalized("UI.DeliverGoods"))
					.SetHint3(Utils.GetLocalized("UI.Harvest"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowTrainStationHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_TRAIN_STATION_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.TrainStationInfo.Header"))
					.SetTitle(Utils.GetLocalized("Building.TrainStation"))
					.SetHint1(Utils.GetLocalized("UI.LoadWagons"))
					.SetHint2(Utils.GetLocalized("UI.WatchTheTime"))
					.SetHint3(Utils.GetLocalized("UI.ClaimReward"))
					.Show(animate, parent);
			});
		});
	}

	/// <summary>
	/// Unlike the others, the paged panel receives prefab paths rather than a loaded view. The
	/// three titles, subtitles and prefabs correspond by position, one per page.
	/// </summary>
	public void ShowFishingHintPanel(Panel parent, bool animate) {
		CreatePanel<PagedHintsPanel>(Prefabs.UI_PAGED_HINTS_PANEL, d => {
			d.SetTitles(
					Utils.GetLocalized("Building.Boat"),
					Utils.GetLocalized("Panel.FishingShop.Title"),
					Utils.GetLocalized("Building.FishingNet"))
			.SetSubtitles(
					Utils.GetLocalized("HintsPanel.FishingBoat"),
					Utils.GetLocalized("HintsPanel.FishingRods"),
					Utils.GetLocalized("Building.FishingNet.Description"))
			.SetContentPrefabs(
					Prefabs.UI_HINTS_FISHING_INFO_VIEW,
					Prefabs.UI_HINTS_FISHIN_RODS_INFO_VIEW,
					Prefabs.UI_HINTS_NET_FISHING_INFO_VIEW)
		.Show(animate, parent);
		});
	}

	public void ShowFishingRodsHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_FISHIN_RODS_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("HintsPanel.FishingRods"))
					.SetTitle(Utils.GetLocalized("Panel.FishingShop.Title"))
					.Show(animate, parent);
			});
		});
	}

	public void ShowNetFishingHintPanel(Panel parent, bool animate) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_HINTS_NET_FISHING_INFO_VIEW, (o) => {
			HintsView view = o.GetComponent<HintsView>();
			CreatePanel<HintsPanel>(Prefabs.UI_HINTS_PANEL, d => {
				d.SetContentView(view)
					.SetHeader(Utils.GetLocalized("Building.FishingNet.Description"))
					.SetTitle(Utils.GetLocalized("Building.FishingNet"))
					.Show(animate, parent);
			});
		});
	}

	/// <summary>
	/// The three upgrade panels are dimmed and hide their parent while open.
	/// </summary>
	public void ShowBuildingUpgradePanel(Building selectedBuilding, Panel parent) {
		ShowPanel<BuildingUpgradePanel>(Prefabs.UI_BUILDING_UPGRADE_PANEL, selectedBuilding, parent, dimmed: true, hideParent: true);
	}

	public void ShowStorageBuildingUpgradePanel(Building selectedBuilding, Panel parent) {
		ShowPanel<StorageBuildingUpgradePanel>(Prefabs.UI_STORAGE_BUILDING_UPGRADE_PANEL, selectedBuilding, parent, dimmed: true, hideParent: true);
	}

	public void ShowFishingSectorUpgradePanel(FishingSector selectedBuilding, Panel parent) {
		ShowPanel<FishingSectorUpgradePanel>(Prefabs.UI_FISHING_SECTOR_UPGRADE_PANEL, selectedBuilding, parent, dimmed: true, hideParent: true);
	}

	public void ShowShopPanel() {
		ShowPanel<ShopPanel>(Prefabs.UI_SHOP_PANEL, null);
	}

	/// <summary>
	/// A null type opens the plain shop. If a ShopPanel is current, it is reused: Select when it is
	/// visible, ShowAndSelect when it is hidden. Otherwise a new shop is created and selects the
	/// type once it has loaded.
	/// </summary>
	public void ShowShopPanel(Type typeToShow) {
		if (typeToShow == null) {
			ShowShopPanel();
		} else if (Panel.current is ShopPanel) {
			if (Panel.current.IsShowing()) {
				((ShopPanel) Panel.current).Select(typeToShow);
			} else {
				((ShopPanel) Panel.current).ShowAndSelect(typeToShow);
			}
		} else {
			CreatePanel<ShopPanel>(Prefabs.UI_SHOP_PANEL, (p) => {
				p.ShowAndSelect(typeToShow);
			});
		}
	}

	/// <summary>
	/// Settings is tab 3 of the HomePanel, shown without hiding a parent.
	/// </summary>
	public void ShowSettingsPanel() {
		CreatePanel<HomePanel>(Prefabs.UI_HOME_PANEL, (p) => {
			p.Show(null, null, false);
			p.ShowTab(3);
		});
	}

	public void ShowSyranorLoginPanel(Panel parent) {
		ShowPanel<SyranorLoginPanel>(Prefabs.UI_SYRANOR_LOGIN_PANEL, null, parent, dimmed:true, hideParent: true);
	}

	/// <summary>
	/// Leaderboards open dimmed only once social features are shown. Before that a toast reports
	/// the unlock level from socialMinLevel.
	/// </summary>
	public void ShowLeaderboardsPanel(Panel parent) {
		if (GameController.showSocialFeatures) {
			ShowPanel<LeaderboardsPanel>(Prefabs.UI_LEADERBOARDS_PANEL, null, parent, true);
		} else {
			string title = Utils.GetLocalized("Panel.Social.Leaderboards");
			ShowToastMessage(Utils.GetLocalized("UI.BuildingUnlocksAtLevel", title, GameController.socialMinLevel));
		}
	}

	/// <summary>
	/// Closing the social panel refreshes the HUD badge, because requests and likes may have been
	/// handled inside it.
	/// </summary>
	public void ShowSocialPanel() {
		if (GameController.showSocialFeatures) {
			CreatePanel<SocialPanel>(Prefabs.UI_SOCIAL_PANEL, (p) => {
				p.AddDismissListener(panel => {
					RefreshSocialButtonBadge(null);
				});
				p.Show(1, null, false);
			});
		} else {
			string title = Utils.GetLocalized("Panel.Social.Friends");
			ShowToastMessage(Utils.GetLocalized("UI.BuildingUnlocksAtLevel", title, GameController.socialMinLevel));
		}
	}

	public void ShowManageSocialPanel(Panel parent) {
		ShowPanel<ManageSocialPanel>(Prefabs.UI_MANAGE_SOCIAL_PANEL, null, parent, true);
	}

	/// <summary>
	/// A parameterless overload is needed because a method group whose only parameter is optional
	/// cannot convert to the parameterless listener that Initialize attaches to the diary button.
	/// </summary>
	public void ShowFarmersDiaryPanel() {
		ShowFarmersDiaryPanel(default(int?));
	}

	/// <summary>
	/// A null page number is passed through as the panel's object.
	/// </summary>
	public void ShowFarmersDiaryPanel(int? pageNumber = default(int?)) {
		ShowPanel<FarmersDiaryPanel>(Prefabs.UI_FARMERS_DIARY_PANEL, pageNumber, null, true);
	}

	public void ShowNewDayPanel() {
		ShowPanel<NewDayPanel>(Prefabs.UI_NEW_DAY_PANEL, null, null, true);
	}

	/// <summary>
	/// The obstacle chooses both its prefab and its panel type, so CreatePanel may replace the
	/// prefab's Panel component.
	/// </summary>
	public void ShowObstaclePanel(Obstacle obstacle) {
		CreatePanel(obstacle.GetPanelPrefab(), obstacle.GetPanelType(), (p) => {
			p.Show(obstacle);
		});
	}

	public void ShowAnimalsPanel() {
		ShowPanel<AnimalsPanel>(Prefabs.UI_ANIMALS_PANEL, null);
	}

	/// <summary>
	/// Notification panels follow one pattern: load the content view, then host it in a
	/// NotificationPanel shown with the event data.
	/// </summary>
	public void ShowGlobalEventStartedPanel(GlobalEventController ev) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_GLOBAL_EVENT_STARTED_VIEW, (go) => {
			GlobalEventStartedView eventView = go.GetComponent<GlobalEventStartedView>();
			CreatePanel<NotificationPanel>(Prefabs.UI_NOTIFICATION_PANEL, (notifPanel) => {
				notifPanel
					.SetContentView(eventView)
					.Show(ev);
			});
		});
	}

	/// <summary>
	/// The caller's callback runs when the notification is dismissed.
	/// </summary>
	public void ShowMedalReceivedPanel(GlobalEventMetrics.Medal medal, Action<NotificationPanel> callback) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_MEDAL_RECEIVED_VIEW, (go) => {
			MedalReceivedView medalReceivedView = go.GetComponent<MedalReceivedView>();
			CreatePanel<NotificationPanel>(Prefabs.UI_NOTIFICATION_PANEL, (notifPanel) => {
				notifPanel
					.SetContentView(medalReceivedView)
					.SetOnDismissAction(callback)
					.Show(medal);
			});
		});
	}

	public void ShowAchievementUnlockedPanel(Achievement achievement) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_ACHIEVEMENT_UNLOCKED_VIEW, (go) => {
			AchievementUnlockedView achievementUnlockedView = go.GetComponent<AchievementUnlockedView>();
			CreatePanel<NotificationPanel>(Prefabs.UI_NOTIFICATION_PANEL, (notifPanel) => {
				notifPanel
					.SetContentView(achievementUnlockedView)
					.Show(achievement);
			});
		});
	}

	/// <summary>
	/// The threshold item is collected with its animation only when the notification is dismissed.
	/// </summary>
	public void ShowFarmLevelTresholdPanel(ProductCount tresholdItem) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_FARM_LEVEL_TRESHOLD_VIEW, (go) => {
			LevelTresholdView levelTresholdView = go.GetComponent<LevelTresholdView>();
			CreatePanel<NotificationPanel>(Prefabs.UI_NOTIFICATION_PANEL, (notifPanel) => {
				notifPanel
					.SetContentView(levelTresholdView)
					.SetOnDismissAction(p => {
						tresholdItem.CollectAndAnimate();
					}).Show(tresholdItem);
			});
		});
	}

	public void ShowGlobalEventRewardPanel(Type rewardType) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_COMPETITION_REWARD_VIEW, (go) => {
			GlobalEventRewardView globalEventRewardView = go.GetComponent<GlobalEventRewardView>();
			CreatePanel<NotificationPanel>(Prefabs.UI_NOTIFICATION_PANEL, (notifPanel) => {
				notifPanel
					.SetContentView(globalEventRewardView)
					.Show(rewardType);
			});
		});
	}

	public void ShowTreasureChestsPanel() {
	}

	/// <summary>
	/// The new level number is the panel's object.
	/// </summary>
	public void ShowUnlockedItemsPanel(int farmLevel) {
		ShowPanel<NewFarmLevelPanel>(Prefabs.UI_NEW_FARM_LEVEL_PANEL, farmLevel, null, dimmed: true, hideParent: true);
	}

	/// <summary>
	/// Shows the items of the next level, one above the current farm level.
	/// </summary>
	public void ShowUpcomingLevelItems() {
		ObjectPool.GetObjectAsync<GameObject>("Prefabs/UI/UnlockedItems/UpcomingLevelItemsView", (o) => {
			UpcomingLevelItemsView view = o.GetComponent<UpcomingLevelItemsView>();
			CreatePanel<Dialog>(Prefabs.UI_DIALOG, (d) => {
				d.SetContentView(view)
					.Show(GameController.farmLevel + 1, null, false);
			});
		});
	}

	/// <summary>
	/// Goes through the Currency overload, so an active discount still sends the user to tab 0.
	/// </summary>
	public void ShowGemsShop() {
		ShowCurrencyShopPanel(Currency.Gems);
	}

	/// <summary>
	/// Tab 0 is used when a discount is active, 1 for gems and 2 for the other currency.
	/// shownByUser tells the panel whether the player opened it directly.
	/// </summary>
	public void ShowCurrencyShopPanel(int tabIndex, bool shownByUser) {
		CreatePanel<CurrencyShopPanel>(Prefabs.UI_CURRENCY_PANEL, (p) => {
			p.SetFromUser(shownByUser)
			.Show(tabIndex);
		});
	}

	/// <summary>
	/// The fish panel is shown with hideParent and dim both true.
	/// </summary>
	public void ShowFishCaughtPanel(Fish fish, Action<Panel> dismissListener = null) {
		CreatePanel<FishCaughtPanel>(Prefabs.UI_FISH_CAUGHT_PANEL, p => {
			if (dismissListener != null) {
				p.AddDismissListener(dismissListener);
			}
			p.Show(fish, null, true, true);
		});
	}

	public void ShowNetFishingFinishedPanel(FishingNet net) {
		ShowPanel<NetFishingFinishedPanel>(Prefabs.UI_NET_FISHING_FINISHED_PANEL, net, null, dimmed: true, hideParent: true);
	}

	/// <summary>
	/// Opens the tab for whichever currency StoreInventory reports for the product.
	/// </summary>
	public void ShowCurrencyShopPanel(Product product) {
		ShowCurrencyShopPanel(StoreInventory.GetCurrencyForProduct(product));
	}

	/// <summary>
	/// An active time-limited discount overrides the currency and selects tab 0. Otherwise Gems
	/// gives 1 and any other currency gives 2; for example, coins with no discount open tab 2.
	/// </summary>
	public void ShowCurrencyShopPanel(Currency currency) {
		int tabIndex;
		if (GameController.timeLimitedOffersManager.activeDiscount != null) {
			tabIndex = 0;
		} else {
			tabIndex = (currency == Currency.Gems) ? 1 : 2;
		}
		ShowCurrencyShopPanel(tabIndex, false);
	}

	/// <summary>
	/// The special offer panel opens only when purchasing is available; otherwise ShowOfflineAlert
	/// runs.
	/// </summary>
	public void ShowTimeLimitedOfferPanel(IAPDiscount discount, Action<Panel> dismissCallback) {
		if (GameController.store.purchasingAvailable) {
			ShowPanel<SpecialOfferPanel>(Prefabs.UI_SPECIAL_OFFER_PANEL, discount, null, dimmed: true, hideParent: true);
		} else {
			ShowOfflineAlert();
		}
	}

	/// <summary>
	/// The buy action opens the currency shop on tab 1, marked as not opened by the user.
	/// </summary>
	public void ShowIapSalePanel(IAPSale sale) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_IAP_SALE_VIEW, (o) => {
			IAPSaleView view = o.GetComponent<IAPSaleView>();
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.AddCallback(dialog => {
					ShowCurrencyShopPanel(1, false);
					return true;
				}).SetPositiveButtonText(Utils.GetLocalized("UI.Buy"))
					.SetTextButtonChecked(true)
					.SetContentView(view)
					.SetTitle(Utils.GetLocalized("IAPSale"))
					.Show(sale);
			});
		});
	}

	/// <summary>
	/// Both rate panels use RateUsPanel on different prefabs. The boolean object is false for the
	/// farm variant and true for the town variant.
	/// </summary>
	public void ShowRateUsPanel() {
		ShowPanel<RateUsPanel>(Prefabs.UI_RATE_US_PANEL, false, null, dimmed: true, hideParent: true);
	}

	public void ShowRateUsTownPanel() {
		ShowPanel<RateUsPanel>(Prefabs.UI_RATE_US_TOWN_PANEL, true, null, dimmed: true, hideParent: true);
	}

	public void ShowChristmasGiftPanel(ChristmasGiftBox gift) {
		ShowPanel<ChristmasGiftPanel>(Prefabs.UI_CHRISTMAS_GIFT_PANEL, gift, null, dimmed: true, hideParent: true);
	}

	public void ShowDiscoPanel(DiscoHummer discoHummer, Action<Panel> callback) {
		CreatePanel<DiscoPanel>(Prefabs.UI_DISCO_PANEL, (p) => {
			p.Show(discoHummer);
			callback.Invoke(p);
		});
	}

	public void ShowTrainStationPanel(Train train) {
		ShowPanel<TrainStationPanel>(Prefabs.UI_TRAIN_STATION_PANEL, train, null, dimmed: true, hideParent: true);
	}

	/// <summary>
	/// The caller's predicate handles the dialog's action, and the rush price is shown as the
	/// dialog value.
	/// </summary>
	public void ShowTrainAwaitPanel(Train train, ProductCount rushPrice, Predicate<AlertDialog> callback) {
		ObjectPool.GetObjectAsync<GameObject>("Prefabs/UI/TrainStation/TrainAwaitView", (o) => {
			TrainAwaitView view = o.GetComponent<TrainAwaitView>();
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.AddCallback(callback)
				 .SetValue(rushPrice)
					.SetContentView(view)
					.SetTitle(Utils.GetLocalized("UI.PleaseWait"))
					.Show(train);
			});
		});
	}

	public void ShowTrainCastOffPanel(Predicate<AlertDialog> onClickCallback, Panel parent) {
		CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (p) => {
			p.AddCallback(onClickCallback)
					.SetDefaultText(LanguageManager.Instance.GetTextValue("Panel.Train.CastOffDescription"))
					.SetPositiveButtonText(LanguageManager.Instance.GetTextValue("Panel.Train.CastOff"))
					.SetTitle(Utils.GetLocalized("UI.PleaseConfirm"))
					.Show(null, parent);
		});
	}

	/// <summary>
	/// Shown without hiding the parent and with dimming.
	/// </summary>
	public void ShowTreasureChestContentPanel(Type treasureChest, ProductCount price, Panel parent, Predicate<AlertDialog> callback) {
		ObjectPool.GetObjectAsync<GameObject>("Prefabs/UI/IAP/TreasureChestView", (o) => {
			TreasureChestContentView view = o.GetComponent<TreasureChestContentView>();
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.AddCallback(callback)
					.SetValue(price)
					.SetContentView(view)
					.SetTitle(Utils.GetLocalized("UI.PleaseConfirm"))
					.Show(treasureChest, parent, false, true);
			});
		});
	}

	/// <summary>
	/// MonoBehaviour.Invoke looks the method up by name on this component, so the string must name
	/// a parameterless method of UIController.
	/// </summary>
	public void ShowPanelWithDelay(string function, float delay)
    {
        Invoke(function, delay);
	}

	/// <summary>
	/// Attached under the main canvas as its first sibling, so it draws behind the canvas's other
	/// children.
	/// </summary>
	public void AddDiscoLayer() {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_DISCO_LAYER, (o) => {
			o.transform.SetParent(_canvas.transform, false);
			o.transform.SetAsFirstSibling();
		});
	}

	/// <summary>
	/// Removes only the first DiscoLayer found among the main canvas's active children.
	/// </summary>
	public void RemoveDiscoLayer() {
		_canvas.transform.GetComponentInChildren<DiscoLayer>().Destroy();
	}

	/// <summary>
	/// Shows the button for the offers manager's current event, with optional pulsing.
	/// </summary>
	public void ShowTimeLimitedOfferButton(bool pulseEnabled) {
		_hud.timeLimitedOfferButton.Show(GameController.timeLimitedOffersManager.currentEvent, pulseEnabled);
	}

	public void HideTimeLimitedOfferButton() {
		_hud.timeLimitedOfferButton.gameObject.SetActive(false);
	}

	public void ShowIAPSaleButton(bool pulseEnabled) {
	}

	public void HideIAPSaleButton() {
		_hud.iapSaleButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The callback decides the result of the confirm action, and the parent panel is not hidden.
	/// </summary>
	public void ShowConfirmUseLastDialog(Panel panel, List<Ingredient> ingredients, Predicate<LastIngredientsDialog> onClickCallback) {
		CreatePanel<LastIngredientsDialog>(Prefabs.UI_LAST_INGREDIENT_DIALOG, (p) => {
			p.SetCallback(onClickCallback)
					.Show(ingredients, panel, false);
		});
	}

	/// <summary>
	/// Each ingredient line shows the shortfall: the required count minus what is in storage. For
	/// example, needing 5 with 2 stored shows +3.
	/// </summary>
	public void ShowConfirmBuyProductDialog(Panel panel, IEnumerable<Ingredient> ingredients, ProductCount price, Predicate<AlertDialog> onClickCallback) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_INGREDIENTS_VIEW, (o) => {
			IngredientsView view = o.GetOrAddComponent<IngredientsView>();
			view.formatter = (i) => {
				return string.Format("+{0}", i.count - i.product.GetStorageCount());
			};
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.AddCallback(onClickCallback)
					.SetValue(price)
					.SetTitle(Utils.GetLocalized("UI.Warning"))
					.SetContentView(view)
					.Show(ingredients, panel);
			});

		});
	}

	/// <summary>
	/// The callback receives the entered text once, either from the action button or, when the
	/// dialog closes without that action, from the dismiss listener.
	/// </summary>
	public void ShowGatePanel(Action<string> callback) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_GATE_VIEW, (o) => {
			GateView view = o.GetOrAddComponent<GateView>();
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.AddCallback(dialog => {
					callback.Invoke(view.inputText);
					return true;
				}).SetContentView(view)
					.SetTitle(Utils.GetLocalized("UI.PleaseConfirm"))
					.AddDismissListener(p => {
						if (!(p as AlertDialog).actionClicked) {
							callback.Invoke(view.inputText);
						}
					}).Show();
			});

		});
	}

	/// <summary>
	/// Items redeemed in the view are collected through the store.
	/// </summary>
	public void ShowRedeemCodePanel(Panel parent) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_REDEEM_CODE_VIEW, (o) => {
			RedeemCodeView view = o.GetOrAddComponent<RedeemCodeView>();
			view.redeemedItemCallback = GameController.store.CollectItem;
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.SetContentView(view)
					.SetTitle(Utils.GetLocalized("UI.RedeemCode"))
					.Show(null, parent);
			});
		});
	}

	public void ShowRecoveryCodePanel(Panel parent = null) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_RECOVERY_CODE_VIEW, (o) => {
			RecoveryCodeView view = o.GetOrAddComponent<RecoveryCodeView>();
			CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (d) => {
				d.SetContentView(view)
					.SetTitle("Recover")
					.Show(null, parent);
			});
		});
	}

	/// <summary>
	/// Opens the HomePanel on the decorations storage page and locks the camera on the farm gate
	/// inside the screen space the panel leaves free.
	/// </summary>
	public void ShowChangeFarmGatePanel() {
		CreatePanel<HomePanel>(Prefabs.UI_HOME_PANEL, (p) => {
			p.Show(Prefabs.UI_DECORATIONS_STORAGE_PANEL);
			CameraController.instance.LockOnTarget(GameController.farmGate.gameObject, p.GetScreenFreeSpace());
		});
	}

	/// <summary>
	/// Locked map objects and repairable buildings share the upcoming feature panel, dimmed.
	/// </summary>
	public void ShowLockedMapObjectPanel(MapObject mo) {
		ShowPanel<UpcomingFeaturePanel>(Prefabs.UI_UPCOMING_FEATURE_PANEL, mo, null, true);
	}

	public void ShowRepairBuildingPanel(Building repairableBuilding) {
		ShowPanel<UpcomingFeaturePanel>(Prefabs.UI_UPCOMING_FEATURE_PANEL, repairableBuilding, null, true);
	}

	public void ShowRoadsideShopPanel(RoadsideShop shop, Panel parent = null) {
		ShowPanel<RoadsideShopPanel>(Prefabs.UI_ROADSIDE_SHOP_PANEL, shop, parent, true);
	}

	/// <summary>
	/// The callback receives the RoadShopItem the creator produces. The parent is not hidden, and
	/// the panel is dimmed.
	/// </summary>
	public void ShowSaleCreatorPanel(Action<RoadShopItem> callback, Panel parent) {
		CreatePanel<SaleCreatorPanel>(Prefabs.UI_SALE_CREATOR_PANEL, (p) => {
			p.SetCallback(callback)
					.Show(null, parent, false, true);
		});
	}

	public void ShowAdsPanel(AdsPoint adsPoint) {
        MelvoNorCall.GetInstance().logi("UIController ShowAdsPaneladsPoint:" + adsPoint);
        ShowPanel<AdsPanel>(Prefabs.UI_ADS_PANEL, adsPoint, null, true);
	}

	public void ShowFishingBookPanel() {
		ShowPanel<FishingBookPanel>(Prefabs.UI_FISHING_BOOK_PANEL, null, null, true);
	}

	/// <summary>
	/// The cancel price is shown as the dialog value, and the caller's predicate handles the
	/// confirm action.
	/// </summary>
	public void ShowCancelSaleDialog(Panel parent, ProductCount cancelPrice, Predicate<AlertDialog> onClickCallback) {
		CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (p) => {
			p.SetValue(cancelPrice)
					.AddCallback(onClickCallback)
					.SetDefaultText(LanguageManager.Instance.GetTextValue("UI.CancelSalePrompt"))
					.SetTitle(LanguageManager.Instance.GetTextValue("UI.CancelSale"))
					.Show(null, parent, false);

		});
	}

	/// <summary>
	/// The kind of the current event picks the panel: global bonuses get their own panel, fishing
	/// events the fishing panel, and everything else the generic events panel. A tab of 0 or more
	/// is selected from the on-show listener, after the panel is visible; the default of -1 keeps
	/// the panel's own tab.
	/// </summary>
	public void ShowEventsPanel(GlobalEventController controller, int tab = -1) {
		TimedEvent ev = controller.currentEvent;
		if (ev is GlobalBonus) {
			ShowPanel<GlobalBonusPanel>(Prefabs.UI_GLOBAL_BONUS_PANEL, controller, null, dimmed: true, hideParent: true);
		} 
		else if(ev is FishingEvent)
		{ 
			CreatePanel<FishingEventPanel>("Prefabs/UI/Events/FishingEventPanel", p => {
				p.AddOnShowListener(panel => {
					if (tab >= 0) {
						p.ShowTab(tab);
					}
				}).Show(controller);
			});
		} 
		else {
			CreatePanel<EventsPanel>(Prefabs.UI_EVENTS_PANEL, p => {
				p.AddOnShowListener(panel => {
					if (tab >= 0) {
						p.ShowTab(tab);
					}
				}).Show(controller);
			});
		}
	}

	/// <summary>
	/// The predicate passed by OnBackPressed quits the application when it is confirmed.
	/// </summary>
	public void ShowQuitGamePanel(Predicate<AlertDialog> onClickCallback) {
		CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (p) => {
			p.AddCallback(onClickCallback)
					.SetDefaultText(Utils.GetLocalized("UI.QuitConfirm"))
					.SetTitle(Utils.GetLocalized("UI.Quit"))
					.Show(null, null);
		});
	}

	/// <summary>
	/// Generic confirmation with a caller-supplied message and button text under a localized title.
	/// </summary>
	public void ShowGenericConfirmDialog(string message, string buttonText, Panel parent, Predicate<AlertDialog> onClickCallback) {
		CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (p) => {
			p.AddCallback(onClickCallback)
					.SetPositiveButtonText(buttonText)
					.SetDefaultText(message)
					.SetTitle(Utils.GetLocalized("UI.PleaseConfirm"))
					.Show(null, parent);
		});
	}

	/// <summary>
	/// A null dismiss callback is replaced with an empty lambda, so AddDismissListener always
	/// receives a delegate.
	/// </summary>
	public void ShowAlert(string message, string buttonText = "OK", Action<Panel> dismissCallback = null, Panel parent = null) {
        MelvoNorCall.GetInstance().logi("UIController ShowAlert message:" + message);
        if (dismissCallback == null) {
			dismissCallback = p => {  };
		}

		CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (p) => {
			p.SetDefaultText(message)
					.SetPositiveButtonText(buttonText)
					.AddDismissListener(dismissCallback)
					.Show(null, parent);
		});
	}

	public void ShowOfflineAlert() {
        MelvoNorCall.GetInstance().showadsInterval("intervalviewshow", "UIController ShowOfflineAlert");
	}

	/// <summary>
	/// When an instruction popup is already showing, it is refreshed with the new quest and task
	/// instead of stacking a second one, and onDismiss is then not attached.
	/// </summary>
	public void ShowTutorialInstructionPanel(Quest quest, Task task, Action<Panel> onDismiss = null) {
		if (Panel.IsShowing<QuestInstructionPopup>()) {
			Panel.current.Refresh(new Pair<Quest, Task>(quest, task));
		}
		else {
			CreatePanel<QuestInstructionPopup>("Prefabs/UI/DailyQuests/InstructionPopup", (popup) => {
				if (onDismiss != null) {
					popup.AddDismissListener(onDismiss);
				}
				popup.Show(new Pair<Quest, Task>(quest, task));
			});
		}
	}

	/// <summary>
	/// Loads the same prefab as ShowTutorialInstructionPanel. CreatePanel's exact-type check swaps
	/// the Panel component for InstructionPopup when needed. The popup can be dismissed by tapping
	/// outside it.
	/// </summary>
	public void ShowInstructionPanel(string category, string text, bool ignoreGlobalBehaviour = false, Action<Panel> onDismiss = null) {
		CreatePanel<InstructionPopup>("Prefabs/UI/DailyQuests/InstructionPopup", (popup) => {
			if (onDismiss != null) {
				popup.AddDismissListener(onDismiss);
			}
			popup.ignoreGlobalBehaviour = ignoreGlobalBehaviour;
			popup.dismissOutside = true;
			popup.Show(new Pair<string, string>(category, text));
		});
	}

	/// <summary>
	/// Checked in order: a quest waiting on priority shows the upcoming pets panel, a quest whose
	/// first task is choosing a pet shows pet selection unless that panel is already open, and all
	/// others show the quest panel. tasks[0] requires at least one task.
	/// </summary>
	public void ShowQuestPanel(Quest quest) {
		if (quest.waitingPriority) {
			ShowPanel<PetsUpcomingPanel>(Prefabs.UI_PETS_UPCOMING_FEATURE_PANEL, quest, null, true);
		} else if (quest.tasks[0].action == GameEvent.Type.PET_CHOSEN) {
			if (!Panel.IsShowing<PetSelectionPanel>()) {
				ShowPanel<PetSelectionPanel>(Prefabs.UI_PET_SELECTION_PANEL, quest, null, true);
			}
		} else {
			ShowPanel<QuestPanel>(Prefabs.UI_QUEST_PANEL, quest, null, true);
		}
	}

	public void ShowPromoGuyPanel(PromoGuyEvent promoEvent) {
		ShowPanel<PromoGuyPanel>(Prefabs.UI_PROMO_GUY_PANEL, promoEvent, null, dimmed: true, hideParent: true);
	}

	/// <summary>
	/// Places the toast at the current mouse position.
	/// </summary>
	public static void ShowToastMessage(string text) {
		ShowToastMessage(text, Input.mousePosition);
	}

	/// <summary>
	/// The same text is suppressed until UI_DELAY_BETWEEN_TOAST_MESSAGES has passed since it was
	/// last shown; different text always shows and restarts the timer. Storing the time and text
	/// only when a toast is shown keeps repeated taps from extending the suppression.
	/// </summary>
	public static void ShowToastMessage(string text, Vector3 position) {
		if (_lastToastMessageText != text || DateTime.Now.Subtract(_lastToastMessageTime) > Values.UI_DELAY_BETWEEN_TOAST_MESSAGES) {
			_lastToastMessageTime = DateTime.Now;
			_lastToastMessageText = text;
			ToastMessage.Show(text, position);
		}
    }

	/// <summary>
	/// Bonus toasts use font size 12 and are drawn on the 3D HUD canvas.
	/// </summary>
	public static void ShowBonusToast(string text, Vector3 position) {
		ToastMessage.ShowBonus(text, position, t => {
			t.fontSize = 12;
			t.Show(position, true, canvas: canvas3D);
		});
	}

	/// <summary>
	/// The toast text is the count with a minus sign, so 3 shows as -3.
	/// </summary>
	public static void ShowProductToast(Type type, int count, Vector3 position) {
		string text = string.Format("-{0}", count);
		ToastMessage3D.Create(text, type, t => {
			t.Show(position, false);
		});
	}

	/// <summary>
	/// Each product's toast starts 0.3 s after the previous one, so the third appears at 0.6 s. The
	/// coroutines run on the singleton instance.
	/// </summary>
	public static void ShowProductToast(IEnumerable<ProductCount> products, Vector3 position) {
		float delay = 0f;
		foreach (ProductCount pc in products) {
			instance.StartCoroutine(ShowProductToastDelayed(pc, position, delay));
			delay += 0.3f;
		}
	}

	private static IEnumerator ShowProductToastDelayed(ProductCount pc, Vector3 position, float delay) {
		yield return new WaitForSeconds(delay);
		UIController.ShowProductToast(pc.type, pc.count, position);
	}

	/// <summary>
	/// The localization key is built from the storage's name, so a storage named Silo gives
	/// UI.SiloIsFull.
	/// </summary>
	public void ShowStorageFullAlert(ProductCount pc) {
		Storage storage = Storage.ForType(pc.type);
		UIController.ShowToastMessage(Utils.GetLocalized(String.Format("UI.{0}IsFull", storage.name)));
	}

	/// <summary>
	/// True for screens at least 1136x640 whose reported dpi is exactly 326.
	/// </summary>
	public bool isIPhone5() {
		return Screen.width >= 1136 &&
									 Screen.height >= 640 &&
									 Screen.dpi == 326;
	}

	/// <summary>
	/// Marked as a priority panel and shown with no parent.
	/// </summary>
	public void ShowDeviceStorageFullAlert() {
		CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, (p) => {
			p.SetDefaultText(Utils.GetLocalized("Panel.SaveError"))
					.SetPositiveButtonText("OK")
					.SetPriorityPanel(true)
					.Show();
		});
	}

	public void SetVIPSprites(bool visible)
	{
		_hud.VIPHUD.SetActive(visible);
	}

	public void HandleVipUI()
	{

	}
	
	#endregion


#region HUD
	/// <summary>
	/// Toggles the whole HUD GameObject, unlike the animated visibility used for input. It is
	/// ignored while _hud is still null before Initialize.
	/// </summary>
	public void SetHUDVisibility(bool visible) {
		if (_hud != null)
		{
			_hud.gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// Reads through instance, so it is null before Initialize finds the HUD.
	/// </summary>
	public static HUD hud {
		get {
			return instance._hud;
		}
	}

	public static HUDItemAnimator hudItemAnimator {
		get {
			return _hudItemAnimator;
		}
	}

	/// <summary>
	/// Same integer-halved center as GetScreenCenter, returned as a Vector2.
	/// </summary>
	public static Vector2 screenCenter {
		get {
			return new Vector2(Screen.width / 2, Screen.height / 2);
		}
	}


#endregion

#region Tractor Panel

    /// <summary>
    /// Gets the tractor panel transform
    /// </summary>
	public static Transform tractorPanel {
		// Null until Initialize finds TractorInputPanel. CanHideHud reads its active state.
		get {
			return instance._tractorPanel;
		}
	}

	/// <summary>
	/// Null until Initialize finds FishingInputPanel, which starts hidden.
	/// </summary>
	public static Transform boatPanel {
		get {
			return instance._boatPanel;
		}
	}

	#endregion
}
