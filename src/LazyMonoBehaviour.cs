using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the game components that take part in the staged start-up of the game.
///
/// The game goes through the load phases GAME_INIT, STATE_LOAD, GAME_LOAD and GAME_POST_LOAD;
/// initPhase names the phase being loaded and NONE means the game is running. A component that
/// awakes while GAME_INIT or STATE_LOAD is open (or while the loader is showing, which precedes
/// GAME_INIT) takes part in that phase: from the next frame it runs its Initialize routine and the
/// phase completes when every taking part component has finished. GAME_LOAD and GAME_POST_LOAD are
/// completed by NotifyIfCompleted. When a phase completes, every live component gets the matching
/// call: OnGameInitialized, OnStateLoaded, OnGameLoaded or OnGamePostLoad.
/// </summary>
public abstract class LazyMonoBehaviour : Handler
{
	/// <summary>
	/// Names of the load phase values used by components that check for the running game.
	/// </summary>
	public static class Phase
	{
		/// <summary>
		/// No load phase open: the game is running.
		/// </summary>
		public const GameEvent.Type DONE = GameEvent.Type.NONE;
	}

	private static readonly GameEvent.Type[] LOAD_PHASES = {
		GameEvent.Type.GAME_INIT, GameEvent.Type.STATE_LOAD, GameEvent.Type.GAME_LOAD, GameEvent.Type.GAME_POST_LOAD
	};

	private static GameEvent.Type _initPhase = GameEvent.Type.NONE;
	private static readonly HashSet<GameEvent.Type> _completedPhases = new HashSet<GameEvent.Type>();
	private static readonly List<LazyMonoBehaviour> _instances = new List<LazyMonoBehaviour>();
	private static bool _isStateLoaded;
	private static bool _isGameLoaded;
	private static bool _isBackendInitialized;
	private static bool _dispatching;
	private static bool _recheck;

	/// <summary>
	/// Occurs when this component has finished its Initialize routine.
	/// </summary>
	public event Action onReady = delegate { };

	/// <summary>
	/// Called when the Initialize routine of this component fails.
	/// </summary>
	public Action<Exception> onInitError;

	private GameEvent.Type _phase = GameEvent.Type.NONE;
	private bool _initialized;
	/// <summary>
	/// Set when initialization (or, for the serializer, a save) failed.
	/// </summary>
	protected bool _failed;
	private int _initStep;
	private float _initProgress;

	#region Static state

	/// <summary>
	/// The load phase being loaded; NONE while the game runs.
	/// </summary>
	public static GameEvent.Type initPhase
	{
		get { return _initPhase; }
		protected set { _initPhase = value; }
	}

	/// <summary>
	/// True once a game state has been loaded, until the next state load begins.
	/// </summary>
	public static bool isStateLoaded { get { return _isStateLoaded; } }

	/// <summary>
	/// True once the game has been loaded, until the next state load begins.
	/// </summary>
	public static bool isGameLoaded { get { return _isGameLoaded; } }

	/// <summary>
	/// True while a game state is being loaded.
	/// </summary>
	public static bool isLoadingState { get { return _initPhase == GameEvent.Type.STATE_LOAD; } }

	/// <summary>
	/// Progress of the open phase, 0 to 100: the mean init progress of the components taking part.
	/// </summary>
	public static float displayProgress
	{
		get
		{
			List<LazyMonoBehaviour> members = GetMembers(_initPhase);
			if (members.Count == 0)
			{
				return _completedPhases.Contains(_initPhase) || !IsLoadPhase(_initPhase) ? 100f : 0f;
			}
			return members.Average(m => m.initProgress);
		}
	}

	/// <summary>
	/// Returns true if the given load phase has completed since the last time it was opened.
	/// </summary>
	public static bool IsPhaseCompleted(GameEvent.Type phase)
	{
		return _completedPhases.Contains(phase);
	}

	private static bool IsLoadPhase(GameEvent.Type phase)
	{
		return Array.IndexOf(LOAD_PHASES, phase) >= 0;
	}

	private static List<LazyMonoBehaviour> GetMembers(GameEvent.Type phase)
	{
		return _instances.Where(i => i != null && i._phase == phase && !i._failed).ToList();
	}

	#endregion

	#region Instance state

	/// <summary>
	/// Progress of the Initialize routine of this component, 0 to 100.
	/// </summary>
	public float initProgress
	{
		get { return _initProgress; }
		protected set { _initProgress = value; }
	}

	/// <summary>
	/// Returns true when the Initialize routine of this component has finished.
	/// </summary>
	public bool IsInitialized()
	{
		return _initialized;
	}

	#endregion

	#region Lifecycle

	protected virtual void Awake()
	{
		_instances.Add(this);
		Events.Register(OnServerConnectionInit, GameEvent.Type.SERVER_CONNECTION_INIT);
		Events.Register(OnParamsUpdated, GameEvent.Type.PARAMS_UPDATED);

		OnObjectCreated();

		StartCoroutine(RunInitialization());
	}

	protected virtual void OnDestroy()
	{
		_instances.Remove(this);
		Events.Unregister(OnServerConnectionInit, GameEvent.Type.SERVER_CONNECTION_INIT);
		Events.Unregister(OnParamsUpdated, GameEvent.Type.PARAMS_UPDATED);

		// A component that goes away no longer holds up its phase.
		if (_phase != GameEvent.Type.NONE && !_initialized)
		{
			_phase = GameEvent.Type.NONE;
			CheckPhaseMembers();
		}
	}

	/// <summary>
	/// Joins the open load phase, if any, so that the phase waits for this component. The backend
	/// manager connects in the background and never holds up a phase.
	/// </summary>
	protected virtual void OnObjectCreated()
	{
		if (_initialized || this is BackendManager)
		{
			return;
		}

		GameEvent.Type phase = _initPhase == GameEvent.Type.LOADER ? GameEvent.Type.GAME_INIT : _initPhase;
		if ((phase == GameEvent.Type.GAME_INIT || phase == GameEvent.Type.STATE_LOAD) && !_completedPhases.Contains(phase))
		{
			_phase = phase;
		}
	}

	/// <summary>
	/// Reads the values that come from the parameter sheets. Runs before Initialize, once every
	/// object of the scene has awoken, and again when the parameters are updated.
	/// </summary>
	protected virtual void InitRemoteProperties()
	{
	}

	/// <summary>
	/// The number of GetYield steps that Initialize reports; it scales initProgress.
	/// </summary>
	protected virtual int GetInitStepsCount()
	{
		return 0;
	}

	/// <summary>
	/// The component's own initialization, run as a routine from the frame after Awake.
	/// </summary>
	protected virtual IEnumerator Initialize()
	{
		yield break;
	}

	/// <summary>
	/// Reports one initialization step done and waits for the next frame.
	/// </summary>
	protected object GetYield()
	{
		_initStep++;
		int steps = GetInitStepsCount();
		if (steps > 0)
		{
			// Stays below 100 until the routine has really finished.
			_initProgress = Mathf.Min(99f, _initStep * 100f / steps);
		}
		return null;
	}

	private IEnumerator RunInitialization()
	{
		// Wait a frame so that every object of the scene has awoken and joined its phase.
		yield return null;
		InitRemoteProperties();

		IEnumerator routine = Initialize();
		// A failure the routine reports ends it: one failed initialization, one error.
		while (!_failed)
		{
			object current;
			try
			{
				if (routine == null || !routine.MoveNext() || _failed)
				{
					break;
				}
				current = routine.Current;
			}
			catch (Exception e)
			{
				OnInitializationError(e);
				yield break;
			}
			yield return current;
		}

		if (_failed)
		{
			yield break;
		}

		_initialized = true;
		_initProgress = 100f;
		OnObjectInitialized();
	}

	/// <summary>
	/// Called when Initialize has finished: raises onReady and lets the phase complete.
	/// </summary>
	protected virtual void OnObjectInitialized()
	{
		onReady();

		if (_isBackendInitialized)
		{
			OnBackendInitialized();
		}

		CheckPhaseMembers();
	}

	/// <summary>
	/// Called when Initialize fails. Its routine stops, the component no longer holds up its
	/// phase; onInitError is told about the failure.
	/// </summary>
	protected virtual void OnInitializationError(Exception e)
	{
		_failed = true;
		Debug.LogException(e);

		if (onInitError != null)
		{
			onInitError(e);
		}
	}

	#endregion

	#region Phases

	/// <summary>
	/// Opens a load phase: it and every later phase count as not completed. Opening STATE_LOAD
	/// with resetState tells every component to drop the loaded state (OnResetState) and marks
	/// the state and the game not loaded.
	/// </summary>
	protected void PrepareToLoad(GameEvent.Type phase, bool resetState = true)
	{
		int index = Array.IndexOf(LOAD_PHASES, phase);
		for (int i = Math.Max(index, 0); i < LOAD_PHASES.Length; i++)
		{
			_completedPhases.Remove(LOAD_PHASES[i]);
		}

		if (phase == GameEvent.Type.GAME_INIT)
		{
			_isBackendInitialized = false;
		}

		if (phase == GameEvent.Type.STATE_LOAD && resetState)
		{
			foreach (LazyMonoBehaviour instance in _instances.ToArray())
			{
				if (instance != null)
				{
					instance.OnResetState();
				}
			}
		}

		if (phase == GameEvent.Type.GAME_INIT || phase == GameEvent.Type.STATE_LOAD)
		{
			_isStateLoaded = false;
			_isGameLoaded = false;
		}

		_initPhase = phase;
	}

	/// <summary>
	/// Completes the open phase if no component taking part in it is still initializing.
	/// </summary>
	protected void NotifyIfCompleted()
	{
		TryCompletePhase();
	}

	private static void CheckPhaseMembers()
	{
		if (_initPhase == GameEvent.Type.GAME_INIT || _initPhase == GameEvent.Type.STATE_LOAD)
		{
			// A phase that nothing has joined yet waits for its first member.
			if (_instances.Any(i => i != null && i._phase == _initPhase))
			{
				TryCompletePhase();
			}
		}
	}

	private static void TryCompletePhase()
	{
		// A phase completed from inside another phase's calls completes once those calls are
		// done, so that every component gets the phases in order.
		if (_dispatching)
		{
			_recheck = true;
			return;
		}

		GameEvent.Type phase = _initPhase;
		if (!IsLoadPhase(phase) || _completedPhases.Contains(phase))
		{
			return;
		}

		List<LazyMonoBehaviour> members = GetMembers(phase);
		if (members.Any(m => !m._initialized))
		{
			return;
		}

		_completedPhases.Add(phase);
		members.ForEach(m => m._phase = GameEvent.Type.NONE);

		switch (phase)
		{
			case GameEvent.Type.STATE_LOAD:
				_isStateLoaded = true;
				break;
			case GameEvent.Type.GAME_LOAD:
				_isGameLoaded = true;
				break;
		}

		_dispatching = true;
		try
		{
			foreach (LazyMonoBehaviour instance in _instances.ToArray())
			{
				if (instance != null)
				{
					Dispatch(instance, phase);
				}
			}
		}
		finally
		{
			_dispatching = false;
		}

		if (_recheck)
		{
			_recheck = false;
			TryCompletePhase();
		}
	}

	private static void Dispatch(LazyMonoBehaviour instance, GameEvent.Type phase)
	{
		// As with engine messages, a failing component does not stop the others.
		try
		{
			switch (phase)
			{
				case GameEvent.Type.GAME_INIT:
					instance.OnGameInitialized();
					break;
				case GameEvent.Type.STATE_LOAD:
					instance.OnStateLoaded();
					break;
				case GameEvent.Type.GAME_LOAD:
					instance.OnGameLoaded();
					break;
				case GameEvent.Type.GAME_POST_LOAD:
					instance.OnGamePostLoad();
					break;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Called on every component when GAME_INIT completes.
	/// </summary>
	protected virtual void OnGameInitialized()
	{
	}

	/// <summary>
	/// Called on every component when a game state has been loaded.
	/// </summary>
	protected virtual void OnStateLoaded()
	{
	}

	/// <summary>
	/// Called on every component when GAME_LOAD completes.
	/// </summary>
	protected virtual void OnGameLoaded()
	{
	}

	/// <summary>
	/// Called on every component when GAME_POST_LOAD completes.
	/// </summary>
	protected virtual void OnGamePostLoad()
	{
	}

	/// <summary>
	/// Called on every component before a new game state is loaded.
	/// </summary>
	protected virtual void OnResetState()
	{
	}

	/// <summary>
	/// Called when the backend connection has been initialized, or on initialization when it
	/// already was.
	/// </summary>
	protected virtual void OnBackendInitialized()
	{
	}

	/// <summary>
	/// Called when the parameter sheets have been updated; reads the parameters again.
	/// </summary>
	protected virtual void OnParamsUpdated(GameEvent ev)
	{
		InitRemoteProperties();
	}

	private void OnServerConnectionInit(GameEvent ev)
	{
		_isBackendInitialized = true;
		if (_initialized)
		{
			OnBackendInitialized();
		}
	}

	#endregion
}
