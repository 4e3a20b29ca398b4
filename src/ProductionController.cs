/*
 * Base for buildings that turn a recipe into goods over time, moving between IDLE, IN_PROGRESS and
 * DONE. StartProduction copies the recipe and runs a coroutine that advances progress from elapsed
 * clock seconds scaled by the subclass's speed multiplier. Reaching 1 either finalizes and
 * optionally restarts, or waits in DONE for CollectProducedGood. The saved state is progress, last
 * tick time and product type name; after loading or resuming from pause, RestoreProductionState
 * credits the elapsed time and, with auto-finalize on, can hand out several whole cycles.
 * Subclasses supply the production check, progress display and finalization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public abstract class ProductionController : Handler, SerializableObject
{
	public enum State
	{
		IDLE = 0,
		IN_PROGRESS = 1,
		DONE = 2
	}

	private Coroutine _productionCoroutine;

	/// <summary>
	/// Fraction from 0 to 1 of the current recipe that is done.
	/// </summary>
	protected float _productionProgress;

	/// <summary>
	/// Clock time in seconds of the last progress update; elapsed time is measured from it both in
	/// the coroutine and after coming back.
	/// </summary>
	protected double _lastProgressTime;

	private State _state;

	private bool _autoFinalize;

	private bool _autoStart = true;

	private GameObject _defaultDoneIndicator;

	protected Recipe _currentRecipe;

	/// <summary>
	/// Turns remaining seconds into a rush price; StartProduction resets it to the default, so an
	/// override lasts for one run.
	/// </summary>
	private Func<int, int> _rushPriceProvider = Utils.GetRushPrice;

	public float productionProgress
	{
		get
		{
			return _productionProgress;
		}
	}

	public Recipe currentRecipe
	{
		get
		{
			return _currentRecipe;
		}
		set
		{
			_currentRecipe = value;
		}
	}

	public int productionTime
	{
		get
		{
			return _currentRecipe.productionTime;
		}
	}

	protected double lastProgressTime
	{
		get
		{
			return _lastProgressTime;
		}
	}

	public State state
	{
		get
		{
			return _state;
		}
	}

	public event Action<State> onStateChanged = delegate
	{
	};

	public abstract bool CanProduce();

	public abstract float GetProducingObjectsHeight();

	public abstract void OnProgress(float progress);

	public abstract void OnProductionReady(Recipe producedGood);

	public abstract float GetProductionSpeedMultiplier();

	protected abstract void OnProductionFinalized(Recipe result);

	public virtual void StartProduction(Recipe selectedRecipe)
	{
		if (!(selectedRecipe == null))
		{
			if (_state == State.IDLE)
			{
				// Copied so bonuses applied later change only this run's recipe.
				_currentRecipe = selectedRecipe.Copy();
				_rushPriceProvider = Utils.GetRushPrice;
				_productionProgress = 0f;
				SetState(State.IN_PROGRESS);
				// Zero-time recipes start no coroutine, so their progress does not advance here.
				if (productionTime > 0)
				{
					StartProductionRoutine();
				}
				Events.Trigger(GameEvent.Type.PRODUCTION_STARTED, this);
				OnProductionStarted();
			}
			else
			{
				UnityEngine.Debug.Log("You can't start production when not IDLE");
			}
		}
	}

	public void OverrideRushPriceProvider(Func<int, int> provider)
	{
		_rushPriceProvider = provider;
	}

	protected void SetState(State newState)
	{
		if (_state != newState)
		{
			_state = newState;
			// Fires only on a real change; RestoreAfterComeBack raises the event directly to force
			// a refresh.
			this.onStateChanged(newState);
		}
	}

	protected virtual void OnProductionStarted()
	{
		ApplyBonuses(_currentRecipe);
	}

	protected virtual void ApplyBonuses(Recipe recipe)
	{
		// Restores the copy to the configured recipe from RecipesManager before any bonus is
		// added.
		recipe.Reset();
	}

	public void SetAutoFinalize(bool finalize)
	{
		_autoFinalize = finalize;
	}

	public void SetAutoStart(bool autostart)
	{
		_autoStart = autostart;
	}

	public virtual Recipe GetNextRecipe()
	{
		return RecipesManager.GetRecipe(_currentRecipe.product.type);
	}

	private void StartProductionRoutine()
	{
		StopProductionRoutine();
		_productionCoroutine = StartCoroutine(Production());
	}

	private IEnumerator Production()
	{
		_lastProgressTime = Utils.CurrentTimeSeconds();
		// Waits one frame before the first update.
		yield return null;
		YieldInstruction yieldInstruction = new WaitForSeconds(0.1f);
		while (_productionProgress < 1f)
		{
			if (CanProduce())
			{
				double now = Utils.CurrentTimeSeconds();
				// Example: productionTime 60, multiplier 2 and 3 seconds since the last tick add 3
				// / 60 * 2 = 0.1.
				_productionProgress = (float)((double)_productionProgress + (now - _lastProgressTime) / (double)productionTime * (double)GetProductionSpeedMultiplier());
				_productionProgress = Mathf.Clamp(_productionProgress, 0f, 1f);
				_lastProgressTime = now;
				OnProgress(_productionProgress);
				if (_productionProgress >= 1f)
				{
					OnProductionFinished();
					break;
				}
				yield return yieldInstruction;
			}
			else
			{
				// When production can no longer run, the state drops to IDLE and the loop ends,
				// keeping the progress reached.
				SetState(State.IDLE);
				break;
			}
		}
	}

	protected void OnProductionFinished()
	{
		OnProductionReady(_currentRecipe);
		// Auto-finalize hands out the result at once and, with auto-start, begins the next recipe;
		// FinalizeProduction leaves the state IDLE, which StartProduction requires.
		if (_autoFinalize)
		{
			FinalizeProduction(_currentRecipe);
			if (_autoStart)
			{
				StartProduction(GetNextRecipe());
			}
		}
		else
		{
			SetState(State.DONE);
			OnWaitingToCollect();
			StopProductionRoutine();
		}
		Events.Trigger(GameEvent.Type.PRODUCTION_FINISHED, this);
	}

	protected virtual void OnWaitingToCollect()
	{
	}

	public int GetRushPrice()
	{
		// Example: 120 seconds at progress 0.25 prices the 90 remaining seconds.
		return _rushPriceProvider(Mathf.RoundToInt((float)productionTime * (1f - _productionProgress)));
	}

	public int GetRushPrice(Recipe recipe)
	{
		return Utils.GetRushPrice(Mathf.RoundToInt(recipe.productionTime));
	}

	public void RushProduction(ProductCount price)
	{
		if (price != null && price.count > 0)
		{
			MyGameAnalytics.LogResourceSpend(price, MyGameAnalytics.RESOURCE_FLOW_WAY.Rushing, currentRecipe.product.type.ToString());
		}
		_productionProgress = 1f;
		OnProgress(_productionProgress);
		OnProductionFinished();
		Events.Trigger(GameEvent.Type.PRODUCTION_RUSHED, this);
	}

	public void SpeedUp(float percent)
	{
		// Capped below 1, so finishing still goes through the next progress update.
		_productionProgress = Math.Min(0.9999f, _productionProgress + percent);
	}

	private void StopProductionRoutine()
	{
		if (_productionCoroutine != null)
		{
			StopCoroutine(_productionCoroutine);
			_productionCoroutine = null;
		}
	}

	public void OnRestoreProduction()
	{
		// Resumes only from IDLE and keeps the existing recipe and progress instead of copying a
		// new recipe.
		if (_state == State.IDLE)
		{
			SetState(State.IN_PROGRESS);
			ApplyBonuses(_currentRecipe);
			if (_currentRecipe.productionTime > 0)
			{
				StartProductionRoutine();
			}
		}
	}

	public bool CollectProducedGood(bool finalize)
	{
		if (!IsProductReady())
		{
			return false;
		}
		// Items are collected only when the whole reward can be; otherwise nothing is taken and
		// false is returned.
		if (currentRecipe.reward.CanCollect())
		{
			currentRecipe.reward.items.ForEach(delegate(ProductCount pc)
			{
				pc.Collect();
			});
			if (finalize)
			{
				FinalizeProduction();
			}
			Events.Trigger(GameEvent.Type.PRODUCTION_RESULT_COLLECTED, currentRecipe);
			return true;
		}
		return false;
	}

	public void FinalizeProduction()
	{
		FinalizeProduction(_currentRecipe);
	}

	public void FinalizeProduction(Recipe recipe)
	{
		if (_defaultDoneIndicator != null)
		{
			UnityEngine.Object.Destroy(_defaultDoneIndicator);
		}
		// The state goes to IDLE before OnProductionFinalized runs, then Reset clears the progress
		// and stops the coroutine.
		SetState(State.IDLE);
		OnProductionFinalized(recipe);
		Reset();
	}

	public void Reset()
	{
		SetState(State.IDLE);
		_productionProgress = 0f;
		_lastProgressTime = 0.0;
		StopProductionRoutine();
	}

	public bool IsProductReady()
	{
		return _state == State.DONE;
	}

	public virtual bool IsInProduction()
	{
		// Progress at 1 while still IN_PROGRESS does not count as producing.
		return _state == State.IN_PROGRESS && _productionProgress < 1f;
	}

	public bool IsIdle()
	{
		return _state == State.IDLE;
	}

	public bool IsBusyWith(Type productType)
	{
		return !IsIdle() && productType.IsAssignableFrom(_currentRecipe.product.type);
	}

	public virtual void WriteState(ES2Writer writer)
	{
		writer.Write((int)_state);
		// An IDLE controller saves only its state; the other fields follow in the order ReadState
		// reads them.
		if (_state != 0)
		{
			writer.Write(_productionProgress);
			writer.Write(_lastProgressTime);
			writer.Write(_currentRecipe.product.type.Name);
		}
	}

	public virtual void ReadState(StateReader reader)
	{
		StopProductionRoutine();
		_state = (State)reader.Read<int>();
		if (_state != 0)
		{
			_productionProgress = reader.Read<float>();
			// A DONE state with zero progress is forced to full progress so that the state and the
			// progress agree.
			if (_productionProgress == 0f && _state == State.DONE)
			{
				UnityEngine.Debug.LogErrorFormat("Production progress for {0} is {1}, but its state was DONE", base.name, _productionProgress);
				_productionProgress = 1f;
			}
			_lastProgressTime = reader.Read<double>();
			string name = reader.Read<string>();
			// The recipe is rebuilt from the type name, so bonus changes are applied again by
			// RestoreState.
			_currentRecipe = RecipesManager.GetRecipe(Type.GetType(name));
		}
		else
		{
			_productionProgress = 0f;
			_lastProgressTime = 0.0;
		}
	}

	public virtual void RestoreState()
	{
		// Runs after ReadState: bonuses first, then catch-up for the time away, then the start
		// hook if production is still running.
		if (_state != 0)
		{
			ApplyBonuses(_currentRecipe);
			RestoreAfterComeBack();
			if (IsInProduction())
			{
				OnProductionStarted();
			}
		}
	}

	public virtual void OnReset()
	{
		Reset();
	}

	private void OnApplicationPause(bool pause)
	{
		if (LazyMonoBehaviour.initPhase == InitializationPhase.READY)
		{
			// Resuming waits a frame before catching up; pausing stops the coroutine, and the
			// paused time is credited from _lastProgressTime on resume.
			if (!pause && IsInProduction())
			{
				RunNextFrame(RestoreAfterComeBack);
			}
			else if (pause)
			{
				StopProductionRoutine();
			}
		}
	}

	protected void RestoreAfterComeBack()
	{
		RestoreProductionState();
		this.onStateChanged(_state);
		// Any running coroutine is stopped before a fresh one starts, so only one of them advances
		// progress.
		StopProductionRoutine();
		if (IsInProduction() && _currentRecipe.productionTime > 0)
		{
			StartProductionRoutine();
		}
	}

	protected virtual void RestoreProductionState()
	{
		double elapsed = Utils.CurrentTimeSeconds() - _lastProgressTime;
		// A clock that moved backwards counts as no elapsed time.
		if (elapsed < 0.0)
		{
			elapsed = 0.0;
		}
		double timeLeft = (1f - _productionProgress) * (float)productionTime;
		if (_autoFinalize)
		{
			// Each pass hands out one result while the elapsed time exceeds the time left,
			// subtracting a full production time per pass.
			while (productionTime > 0 && elapsed - timeLeft > 0.0 && CanProduce())
			{
				OnProductionFinalized(_currentRecipe);
				elapsed -= (float)productionTime;
			}
		}
		// Example: productionTime 60, progress 0.5 and 20 seconds elapsed give 0.5 + 0.333 =
		// 0.833; reaching exactly 1 finishes production.
		_productionProgress = Mathf.Clamp(_productionProgress + (float)elapsed / (float)productionTime, 0f, 1f);
		if (_productionProgress == 1f)
		{
			OnProgress(_productionProgress);
			OnProductionFinished();
		}
	}

	public int GetSecondsLeft()
	{
		if (_state == State.IN_PROGRESS)
		{
			// Example: 60 seconds at progress 0.5 leaves 30; CeilToInt rounds any fraction up.
			return Mathf.CeilToInt((float)productionTime - (float)productionTime * _productionProgress);
		}
		return 0;
	}

	public virtual TimeSpan GetProductionTime(Recipe recipe)
	{
		return Utils.TimeSpanFromSeconds(recipe.productionTime);
	}

	public TimeSpan GetCurrentProductionTime()
	{
		return Utils.TimeSpanFromSeconds(currentRecipe.productionTime);
	}
}
