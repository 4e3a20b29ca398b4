/*
 * Beehive production controller whose progress is counted in steps rather than time. A batch needs
 * as many steps as its first ingredient count, and ProgressStep adds amount divided by steps,
 * finishing the batch at 1. Finalization is automatic and calls Beehive.Spawn, while the progress
 * and ready callbacks do nothing. RestoreProductionStates replaces the base offline restore by
 * simulating each bee's trips over the elapsed time.
 */
using UnityEngine;

public class BeehiveProductionController : BuildingProductionController {
	private Beehive _beehive;
	private int _steps;
	private int _counter;

	public BeehiveProductionController() {
	}

	public override void Awake() {
		_beehive = GetComponent<Beehive>();

		// Auto-finalize lets a finished batch call Spawn without user action; auto-start is off,
		// so batches begin only through explicit StartProduction calls.
		SetAutoFinalize(true);
		SetAutoStart(false);
	}

	public override void StartProduction(Recipe selectedRecipe) {
		base.StartProduction(selectedRecipe);
		// For example, an ingredient count of 10 means ten loads of 1 complete a batch.
		_steps = selectedRecipe.ingredients[0].count;
		_counter = 0;
	}

	public void ProgressStep(int amount) {
		_counter += amount;
		// For example, amount 2 with 10 steps adds 0.2.
		_productionProgress += amount * 1f / _steps;
		// Offline catch-up measures elapsed time from this moment.
		_lastProgressTime = Utils.CurrentTimeSeconds();
		OnProgress(_productionProgress);

		if (_productionProgress >= 1f) {
			OnProductionFinished();
		}
	}

	protected override int GetBuildingLevel() {
		return _beehive.currentLevel;
	}

	public override void OnProgress(float progress) {
	}

	public override void OnProductionReady(Recipe producedGood) {
	}

	protected override void OnProductionFinalized(Recipe result) {
		_beehive.Spawn(result);
	}

	protected override void OnWaitingToCollect() {
	}

	/// <summary>
	/// Catches up on time spent offline. Each bee first delivers the load it was carrying while the
	/// batch is not done, then completes one gather per work cycle until the elapsed time is used
	/// up, production stops, or no nectar source is left.
	/// </summary>
	public void RestoreProductionStates() {
		double timeDelta = Utils.CurrentTimeSeconds() - _lastProgressTime;
		if (Utils.DEBUG_MODE) {
			Debug.Log("Delta time: " + timeDelta + " animals count: " + _beehive.animals);
			Debug.Log("Counter before: " + _counter);
		}

		foreach (var animal in _beehive.animals) {
			Bee bee = (Bee) animal;
			double carryTime = timeDelta;
			NectarSource nearestNectarSource = bee.GetNearestNectarSource();
			if (nearestNectarSource != null) {
				// A bee that was mid-carry delivers that load first, without using a work cycle.
				if (bee.IsCarrying() && IsInProduction()) {
					nearestNectarSource.Take(bee.productivity);
					_beehive.Collect(bee.productivity);
				}
				float distance = Vector3.Distance(_beehive.transform.position, nearestNectarSource.transform.position);
				// A cycle is distance times movement speed plus gathering time. For example, 10 ×
				// 0.5 + 3 = 8 s, so 20 s offline yields three loads (20, 12, 4, -4), because a
				// partial cycle still counts.
				double workCycle = distance * bee.GetMovementSpeed() + bee.NECTAR_GATHERING_TIME;

				while (carryTime > 0 && IsInProduction()) {
					carryTime -= workCycle;
					nearestNectarSource.Take(bee.productivity);
					_beehive.Collect(bee.productivity);

					// When the source runs dry, the nearest source is queried again and the cycle
					// recomputed; if none is found, this bee stops.
					if (!nearestNectarSource.HasNectar()) {
						nearestNectarSource = bee.GetNearestNectarSource();
						if (nearestNectarSource != null) {
							distance = Vector3.Distance(_beehive.transform.position, nearestNectarSource.transform.position);
							workCycle = distance * bee.GetMovementSpeed() + bee.NECTAR_GATHERING_TIME;
						} else {
							Debug.Log("No free nectar sources");
							break;
						}
					}
				}
			}
		}

		if (Utils.DEBUG_MODE) {
			Debug.Log("Counter after: " + _counter);
		}
	}

	/// <summary>
	/// Left empty so the base restore does nothing; Beehive calls RestoreProductionStates after
	/// load instead.
	/// </summary>
	protected override void RestoreProductionState() { }

	public int steps {
		get { return _steps; }
	}

	public int counter {
		get { return _counter; }
	}

	public override void WriteState(ES2Writer writer) {
		base.WriteState(writer);
		// Steps and counter follow the base state, and ReadState reads them in the same order.
		writer.Write(_steps);
		writer.Write(_counter);
	}

	public override void ReadState(StateReader reader) {
		base.ReadState(reader);
		_steps = reader.Read<int>();
		_counter = reader.Read<int>();
	}
}
