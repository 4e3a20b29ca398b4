using System;
using UnityEngine;

/// <summary>
/// A tractor delivery: the tractor carries boxes to a delivery marker (DELIVER), then brings the
/// reward back to the home marker (COLLECT_REWARD). Hits on the way back cost a share of the
/// reward (the penalty, 0..1). Markers are only active while the engine runs.
/// </summary>
public class CargoController : SerializableObject {

    public enum Step {
        NONE = 0,
        DELIVER,
        COLLECT_REWARD
    }

    private Step _step = Step.NONE;
    private float _penalty;
    private int _coins;
    private int _experience;
    private Vector3 _deliveryPoint;
    private MissionMarker _activeMarker;

    /// <summary>
    /// Starts a delivery to the marker, paying coins and experience on return.
    /// </summary>
    public void Begin(MissionMarker deliveryMarker, int coins, int experience) {
        _deliveryPoint = deliveryMarker.transform.position;
        _coins = coins;
        _experience = experience;
        _penalty = 0;
        SetStep(Step.DELIVER);
        Events.Trigger(GameEvent.Type.TRACTOR_ORDER_STARTED, this);
    }

    public void AddPenalty(float amount) {
        _penalty = Mathf.Clamp01(_penalty + amount);
    }

    public void OnEngineStarted() {
        ActivateMarker();
    }

    public void OnEngineStopped() {
        DeactivateMarker();
    }

    private void SetStep(Step step) {
        DeactivateMarker();
        _step = step;
        if (GameController.tractor != null) {
            if (GameController.tractor.engineOn) {
                ActivateMarker();
            }
            GameController.tractor.OnCargoStateChanged(step);
        }
    }

    private MissionMarker FindMarker() {
        switch (_step) {
            case Step.DELIVER:
                // The delivery marker is the one standing where the delivery was sent.
                MissionMarker closest = null;
                foreach (MissionMarker marker in UnityEngine.Object.FindObjectsOfType<MissionMarker>()) {
                    if (closest == null || Vector3.Distance(marker.transform.position, _deliveryPoint) < Vector3.Distance(closest.transform.position, _deliveryPoint)) {
                        closest = marker;
                    }
                }
                return closest;
            case Step.COLLECT_REWARD:
                return GameController.home.GetComponentInChildren<MissionMarker>();
            default:
                return null;
        }
    }

    private void ActivateMarker() {
        _activeMarker = FindMarker();
        if (_activeMarker != null) {
            _activeMarker.SetMarkerEnabled(true);
            _activeMarker.onStoppedInMarker += OnStoppedInMarker;
        }
    }

    private void DeactivateMarker() {
        if (_activeMarker != null) {
            _activeMarker.onStoppedInMarker -= OnStoppedInMarker;
            _activeMarker.SetMarkerEnabled(false);
            _activeMarker = null;
        }
    }

    private void OnStoppedInMarker(Rigidbody body) {
        if (_step == Step.DELIVER) {
            SetStep(Step.COLLECT_REWARD);
        } else if (_step == Step.COLLECT_REWARD) {
            Complete();
        }
    }

    /// <summary>
    /// Pays the reward less the penalty share, e.g. 100 coins with penalty 0.25 pay 75.
    /// </summary>
    private void Complete() {
        var reward = new Reward().SetCoins(Mathf.RoundToInt(_coins * (1 - _penalty)));
        reward.SetExperience(_experience);
        reward.Collect();
        SetStep(Step.NONE);
        Events.Trigger(GameEvent.Type.TRACTOR_ORDER_COMPLETED, reward);
    }

    /// <summary>
    /// Step, penalty, reward and delivery point, in the order ReadState reads them.
    /// </summary>
    public void WriteState(ES2Writer writer) {
        writer.Write((int)_step);
        writer.Write(_penalty);
        writer.Write(_coins);
        writer.Write(_experience);
        writer.Write(_deliveryPoint);
    }

    public void ReadState(StateReader reader) {
        DeactivateMarker();
        _step = (Step)reader.Read<int>();
        _penalty = reader.Read<float>();
        _coins = reader.Read<int>();
        _experience = reader.Read<int>();
        _deliveryPoint = reader.Read<Vector3>();
    }

    public Step step { get { return _step; } }

    public float penalty { get { return _penalty; } }

    public bool hasCargo { get { return _step != Step.NONE; } }

    /// <summary>
    /// Where the tractor has to go now.
    /// </summary>
    public Vector3 currentTarget {
        get {
            if (_step == Step.COLLECT_REWARD) {
                return GameController.home.GetComponentInChildren<MissionMarker>().transform.position;
            }
            return _deliveryPoint;
        }
    }
}
