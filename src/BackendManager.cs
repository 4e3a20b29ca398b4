/*
 * Tracks whether the game's backend is reachable and runs the chain of startup steps that bring it
 * online. Initialize waits for network and an up-to-date game, queues steps and runs them through
 * RunSequentialInitializers, letting non-blocking steps run alongside. Once every step has
 * reported back, OnInitializationComplete picks ONLINE or OFFLINE and starts a once-per-second
 * network monitor. Backend error events abandon the queue and either reload the game state or
 * enter CONNECTING, whose coroutine repeats Initialize with growing delays until the state
 * changes. Observers subscribe through RegisterCallbacks and hear only ONLINE and OFFLINE
 * transitions.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Handles backend initialization and monitors its availability
/// </summary>
public class BackendManager : LazyMonoBehaviour {
	/// <summary>
	/// CONNECTING means ConnectionRetry is re-running Initialize; observers are told nothing when
	/// it is entered.
	/// </summary>
	private enum BackendState {
		CONNECTING, ONLINE, OFFLINE
	}

	/// <summary>
	/// One queued startup step: initDelegate gets a completion callback it must invoke, and
	/// waitForFinish decides whether the queue waits for that call.
	/// </summary>
	private class Initializer {
		public Action<Action> initDelegate;
		public bool waitForFinish;
	}

	private static readonly float REFRESH_INTERVAL = 1f;

	private static BackendManager _instance;

	/// <summary>
	/// Fires when backend becomes available
	/// </summary>
	private event Action OnBackendAvailable = () => {};

	/// <summary>
	/// Fires when backend is unavailable
	/// </summary>
	private event Action OnBackendUnavailable = () => {};

	private Queue<Initializer> _initializers;
	/// <summary>
	/// Non-blocking steps started but not yet called back; Initialize waits for this to reach zero.
	/// </summary>
	private int _pendingConcurrentInitializers;
	/// <summary>
	/// Advanced by ResetInitializers; callbacks from steps started in an earlier pass are ignored.
	/// </summary>
	private int _initializerPass;

	private NetworkReachability _networkState;
	private BackendState _backendState;

	/// <summary>
	/// NONE is the only value that lets initialization end ONLINE; INCOMPATIBLE_VERSION_ERROR also
	/// stops automatic retries.
	/// </summary>
	private GameEvent.Type _offlineReason;

	private Coroutine _networkMonitor;
	private Coroutine _connectionRetry;

	/// <summary>
	/// Seconds before the next retry attempt; doubled after each wait and capped at 60.
	/// </summary>
	private int _retryTimer;
	private long _lastFailedRespose;
	private string _lastFailedUrl;

	/// <summary>
	/// Starting OFFLINE makes the first Initialize queue the connection steps.
	/// </summary>
	public BackendManager() {
		_initializers = new Queue<Initializer>();
		_backendState = BackendState.OFFLINE;
	}

	public static BackendManager instance {
		get { return _instance; }
	}

	public static bool IsBackendAvailable {
		get { return _instance != null && _instance.IsServerAvailable(); }
	}

	/// <summary>
	/// Reading this has a side effect: when live reachability differs from the stored value it runs
	/// the state-change handling, which can force OFFLINE or begin a retry.
	/// </summary>
	public static bool isNetworkAvailable {
		get {
			NetworkReachability state = Application.internetReachability;
			if (_instance != null && _instance._networkState != state) {
				_instance.OnNetworkStateChanged(state);
			}
			return state != NetworkReachability.NotReachable;
		}
	}

	/// <summary>
	/// Copying the old instance's state before destroying it lets a replacement that takes over
	/// while ONLINE skip the connection steps in Initialize.
	/// </summary>
	protected override void Awake() {
		if (_instance != null && _instance != this) {
			_backendState = _instance._backendState;
			Destroy(_instance);
		}
		_instance = this;

		Events.Register(OnBackendError, GameEvent.Type.BACKEND_ERROR, GameEvent.Type.INCOMPATIBLE_VERSION_ERROR);
		_networkState = Application.internetReachability;
		base.Awake();
	}

	/// <summary>
	/// Advancing the pass turns pending step callbacks into no-ops, and resetting the events drops
	/// every observer.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy ();
		ResetInitializers();
		Events.Unregister(OnBackendError, GameEvent.Type.BACKEND_ERROR, GameEvent.Type.INCOMPATIBLE_VERSION_ERROR);
		OnBackendAvailable = () => { };
		OnBackendUnavailable = () => { };
	}

	protected override int GetInitStepsCount() {
		return 1;
	}

	protected override IEnumerator Initialize() {
		PlayerManager currentUser = GameController.playerManager;

		// Unregister previous callbacks
		UnregisterCallbacks(currentUser);
		// OnInitializationComplete registers the player manager and starts a monitor on every run,
		// so the unregister above and this stop keep repeated runs from stacking subscriptions or
		// monitors.
		if (_networkMonitor != null) {
			StopCoroutine(_networkMonitor);
		}

		// Wait for correct game version
		yield return new WaitUntil(() => isNetworkAvailable && GameController.IsGameUpToDate());
		// Clearing the reason gives each attempt a fresh start; an error event during the steps
		// sets it again and keeps the result from being ONLINE.
		_offlineReason = GameEvent.Type.NONE;
		DateTime initializationStart = DateTime.Now;

		// Connection, time sync and remote parameter steps are skipped when already ONLINE; store,
		// player and messaging steps run every time.
		if (_backendState != BackendState.ONLINE) {
			Enqueue(Backend.instance.InitializeConnection);
			Enqueue(GameController.unbiasedTime.SyncWitNetwork);
			if (!Application.isEditor) {
				// Remote config does not work in editor
				Enqueue(GameController.remoteConfigController.FetchDataAsync);
			}
			Enqueue(GameController.parameters.FetchRemoteParams);
		}
		Enqueue(GameController.store.Initialize, waitForFinish: false);
		Enqueue(currentUser.Initialize);
		Enqueue(CloudMessagingClient.instance.Initialize);

		if (currentUser.IsCurrentPlayerMe()) {
			Enqueue(GameController.roadsideShop.Initialize, waitForFinish: false);
			Enqueue(GameController.eventsBoard.eventController.Initialize, waitForFinish: false);
			Enqueue(GameController.fishingEventsBoard.eventController.Initialize, waitForFinish: false);
		} else {
			Enqueue(GameController.foreignRoadsideShop.Initialize, waitForFinish: false);
		}

		RunSequentialInitializers();
		// Ends once every step is dequeued and every non-blocking step has called back.
		// ResetInitializers also satisfies it, so an error mid-run lets completion run at once
		// with the offline reason set.
		yield return new WaitUntil(() => _initializers.Count <= 0 &&
                                         _pendingConcurrentInitializers <= 0);
		OnInitializationComplete();
		if (Utils.BACKEND_LOGS && _backendState == BackendState.ONLINE) {
			Debug.LogFormat("Backend initialized in {0}s", (DateTime.Now - initializationStart).TotalMilliseconds / 1000d);
		}
	}

	protected override void OnParamsUpdated(GameEvent ev) {
		base.OnParamsUpdated(ev);

		if (!IsServerAvailable() && isGameLoaded) {
			RetryConnection();
		}
	}

	protected override void OnObjectInitialized() {
		base.OnObjectInitialized();

		Events.Trigger(GameEvent.Type.SERVER_CONNECTION_INIT);
	}

    /// <summary>
    /// Adds initializer to queue
    /// </summary>
    /// <param name="initializer">Initializer.</param>
    /// <param name="waitForFinish">
    /// If initializer is enqueued with waitForFinish == false,
    /// it does not block queue execution. This means, the queue
    /// can continue task execution until the current concurrent task finished.
    /// This feature can lower wait times during initialization by chaining many tasks
    /// together, which can be run concurrently.
    /// 
    /// If you want to queue a non-blocking task, make sure subsequent tasks
    /// do not depend on the non-blocking tasks's execution output.
    /// </param>
    private void Enqueue(Action<Action> initializer, bool waitForFinish = true) {
		_initializers.Enqueue(new Initializer() {
			initDelegate = initializer,
			waitForFinish = waitForFinish
		});
	}

	/// <summary>
	/// Takes one step per call, each started through Invoke after a 0.05 delay. A blocking step's
	/// callback takes the next step; a non-blocking step raises the pending count and the next step
	/// is taken at once. The captured pass makes callbacks from an abandoned pass do nothing.
	/// Example: queue [A blocking, B non-blocking, C non-blocking] starts A; A's callback schedules
	/// B and C together, leaving pending at 2 and the queue empty.
	/// </summary>
	private void RunSequentialInitializers() {
		if (_initializers.Count > 0) {
			Initializer initializer = _initializers.Dequeue();
			int pass = _initializerPass;
			if (initializer.waitForFinish) {
				// Run next initializer when previous is done
				Invoke(()=> {
					initializer.initDelegate(() => {
						if (pass == _initializerPass) {
							RunSequentialInitializers();
						}
					});
				}, 0.05f);
			} else {
				// Run initializer concurrently and start next
				// immediately
				++_pendingConcurrentInitializers;
				Invoke(() => {
					initializer.initDelegate(() => {
						if (pass == _initializerPass) {
							--_pendingConcurrentInitializers;
						}
					});
				}, 0.05f);
				RunSequentialInitializers();
			}
		}
	}

	/// <summary>
	/// Abandons the current run: the empty queue and zero count release Initialize's wait, and the
	/// new pass number orphans callbacks still in flight.
	/// </summary>
	private void ResetInitializers() {
		_pendingConcurrentInitializers = 0;
		++_initializerPass;
		_initializers.Clear();
	}

	/// <summary>
	/// ONLINE needs network, an up-to-date game and no recorded reason. Otherwise OFFLINE is set
	/// unless a retry is running; keeping CONNECTING makes ConnectionRetry loop again. A version
	/// mismatch is recorded so later retries are refused.
	/// </summary>
	private void OnInitializationComplete(Action action = null) {
		bool upToDate = GameController.IsGameUpToDate();
		if (isNetworkAvailable && upToDate && _offlineReason == GameEvent.Type.NONE) {
			OnBackendAvailabilityChanged(BackendState.ONLINE);
			RegisterCallbacks(GameController.playerManager);

			// Reset offline reason, since we're online now
			_offlineReason = GameEvent.Type.NONE;
		} else if (_backendState != BackendState.CONNECTING) {
			OnBackendAvailabilityChanged(BackendState.OFFLINE);

			if (!upToDate) {
				_offlineReason = GameEvent.Type.INCOMPATIBLE_VERSION_ERROR;
			}
		}

		if (Utils.BACKEND_LOGS) {
			Debug.Log("BackendManager initialization complete");
			Debug.Log(ToString());
		}

		// Started after every run whatever the result; the next Initialize stops it.
		_networkMonitor = StartCoroutine(NetworkMonitor());
	}

	/// <summary>
	/// For BACKEND_ERROR the event carries the failed UnityWebRequest, whose response code and URL
	/// are kept for ToString.
	/// </summary>
	private void OnBackendError(GameEvent ev) {
		_offlineReason = ev.type;
		if (_offlineReason == GameEvent.Type.BACKEND_ERROR) {
			UnityWebRequest request = ev.GetObject<UnityWebRequest>();
			_lastFailedRespose = request.responseCode;
			_lastFailedUrl = request.url;
		}

		if (Utils.BACKEND_LOGS) {
			Debug.Log(ToString());
		}

		// Disable initializers
		ResetInitializers();

		// Read before the state change below, which would hide whether the error hit during a
		// retry.
		bool isConnecting = (_backendState == BackendState.CONNECTING);
		if (_backendState != BackendState.OFFLINE) {
			// Set offline state
			OnBackendAvailabilityChanged(BackendState.OFFLINE);
		}

		// If game failed to load save on connecting, we restart initialization
		// silently, this allowes us to retry savefile loading
		if (!isConnecting && Backend.instance.HasUnsavedState() && isGameLoaded) {
			// Outside a retry, unsaved state with a loaded game leads to a full reload rather than
			// a retry; CanRetryConnection refuses while unsaved state exists anyway.
			GameController.instance.ReloadState();
		} else if (CanRetryConnection()) {
			RetryConnection();
		}
	}

	public void RetryConnection() {
		OnBackendAvailabilityChanged(BackendState.CONNECTING);
	}

	private bool CanRetryConnection() {
		return isNetworkAvailable && _offlineReason != GameEvent.Type.INCOMPATIBLE_VERSION_ERROR &&
            !Backend.instance.HasUnsavedState() && isGameLoaded;
	}

	/// <summary>
	/// Repeats of the current state are ignored, so events fire and the retry coroutine starts only
	/// on real transitions.
	/// </summary>
	private void OnBackendAvailabilityChanged(BackendState state) {
		if (_backendState != state) {
			_backendState = state;

			if (Utils.BACKEND_LOGS) {
				Debug.LogFormat ("Backend state changed: {0}", state);
			}

			switch (state) {
			case BackendState.ONLINE:
				OnBackendAvailable ();
				break;
			case BackendState.OFFLINE:
				OnBackendUnavailable ();
				break;
			case BackendState.CONNECTING:
				if (_connectionRetry == null) {
					_connectionRetry = StartCoroutine (ConnectionRetry ());
				}
				break;
			}
		}
	}

	/// <summary>
	/// With callNow the observer hears the current state at once, CONNECTING counting as
	/// unreachable; registering the same observer twice makes it hear each event twice.
	/// </summary>
	public void RegisterCallbacks(BackendObserver callbacks, bool callNow = true) {
		OnBackendAvailable += callbacks.OnBackendAvailable;
		OnBackendUnavailable += callbacks.OnBackendUnreachable;

		if (callNow) {
			if (_backendState == BackendState.ONLINE) {
				callbacks.OnBackendAvailable();
			} else {
				callbacks.OnBackendUnreachable();
			}
		}
	}

	public void UnregisterCallbacks(BackendObserver callbacks) {
		OnBackendAvailable -= callbacks.OnBackendAvailable;
		OnBackendUnavailable -= callbacks.OnBackendUnreachable;
	}

	public bool IsServerAvailable() {
		return _backendState == BackendState.ONLINE;
	}
	
	/// <summary>
	/// Delays run 1, 2, 4, 8, 16, 32, then 60 seconds for every later attempt, restarting at 1 each
	/// time the coroutine starts. A failed run leaves the state CONNECTING, so the loop continues;
	/// reaching ONLINE or OFFLINE ends it after the current attempt.
	/// </summary>
	private IEnumerator ConnectionRetry() {
		_retryTimer = 1;
		while (_backendState == BackendState.CONNECTING) {
			if (Utils.BACKEND_LOGS) {
				Debug.LogFormat("Retrying backend connection in {0} seconds", _retryTimer);
			}

			yield return new WaitForSeconds(_retryTimer);
			_retryTimer = Mathf.Min(_retryTimer * 2, 60);
			yield return Initialize();
		}
		_connectionRetry = null;
	}

	/// <summary>
	/// Besides reporting reachability changes, retries whenever the backend sits OFFLINE and a
	/// retry is allowed, covering errors that started no retry themselves.
	/// </summary>
	private IEnumerator NetworkMonitor() {
		while (true) {
			yield return new WaitForSeconds(REFRESH_INTERVAL);
			NetworkReachability state = Application.internetReachability;
			if (state != _networkState) {
				OnNetworkStateChanged(state);
			}

			if (state != NetworkReachability.NotReachable &&
			    _backendState == BackendState.OFFLINE && CanRetryConnection()) {
				RetryConnection();
			}
		}
	}

	private void OnNetworkStateChanged(NetworkReachability state) {
		if (Utils.BACKEND_LOGS) {
			Debug.LogFormat ("Network state changed to {0}", state);
		}

		_networkState = state;
		if (state == NetworkReachability.NotReachable) {
			OnNetworkUnavailable();
		} else {
			OnNetworkAvailable();
		}
	}

	private void OnNetworkAvailable() {
		if (_backendState == BackendState.OFFLINE && CanRetryConnection()) {
			RetryConnection();
		}
	}

	private void OnNetworkUnavailable() {
		OnBackendAvailabilityChanged(BackendState.OFFLINE);
	}

	public GameEvent.Type offlineReason {
		get { return _offlineReason; }
	}

	/// <summary>
	/// A version mismatch wins; otherwise the text separates a missing network from an unreachable
	/// server.
	/// </summary>
	public string offlineReasonText {
		get {
			bool isUpdateReason = offlineReason == GameEvent.Type.INCOMPATIBLE_VERSION_ERROR;
			if (isUpdateReason) {
				return Utils.GetLocalized("Panel.Offline.UpdateDescription");
			}
			return !isNetworkAvailable ? Utils.GetLocalized("Panel.Offline.Description") : Utils.GetLocalized("Panel.ServerOffline.Description");
		}
	}

	public NetworkReachability networkReachability {
		get { return _networkState; }
	}

	/// <summary>
	/// Reports live reachability rather than the stored value.
	/// </summary>
	public override string ToString () {
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat("Network status: {0}\n", Application.internetReachability);
		builder.AppendFormat("Backend status: {0}\n", _backendState);
		if (_lastFailedUrl != null) {
			builder.AppendFormat("Last failed request: {0} {1}\n", _lastFailedRespose, _lastFailedUrl);
		}

		return builder.ToString();
	}
}
