using System;
using UnityEngine;

/// <summary>
/// The rod in the scene: it holds the rod card and lure in use, the line strain the player puts
/// on it (0 slack .. 1 breaking) and the point the line end follows once a fish is hooked.
/// </summary>
public class FishingRodComponent : MonoBehaviour {

    private FishingRod _fishingRod;
    private Lure _lure;
    private float _currentStrain;
    private Transform _lure3d;
    private Transform _catchPoint;
    private Func<Vector3> _attachedPosition;

    private void Awake() {
        _lure3d = transform.Find("Lure");
        _catchPoint = transform.Find("CatchPoint");
    }

    /// <summary>
    /// Takes the rod and lure for the next throw and lets the line go slack.
    /// </summary>
    public void Equip(FishingRod rod, Lure lure) {
        _fishingRod = rod;
        _lure = lure;
        _currentStrain = 0;
        _attachedPosition = null;
    }

    /// <summary>
    /// Sets the strain from the player's pull; the fishing controller gets the change as
    /// resistance, so pulling harder pushes the fish back toward the middle of the zone.
    /// </summary>
    public void SetStrain(float strain, FishingController controller) {
        strain = Mathf.Clamp01(strain);
        if (controller != null) {
            controller.ApplyResistanceVelocity(_currentStrain - strain, strain);
        }
        _currentStrain = strain;
    }

    /// <summary>
    /// From now on the line end follows the given position (the hooked fish).
    /// </summary>
    public void AttachToObject(Func<Vector3> position) {
        _attachedPosition = position;
    }

    public void Detach() {
        _attachedPosition = null;
    }

    private void Update() {
        if (_attachedPosition != null && _lure3d != null) {
            _lure3d.position = _attachedPosition();
        }
    }

    public FishingRod fishingRod { get { return _fishingRod; } }

    public Lure lure { get { return _lure; } }

    public float currentStrain { get { return _currentStrain; } }

    public Vector3 lurePosition {
        get { return _lure3d != null ? _lure3d.position : transform.position; }
    }

    /// <summary>
    /// Where a hooked fish swims around until it is landed.
    /// </summary>
    public Vector3 catchPoint {
        get { return _catchPoint != null ? _catchPoint.position : transform.position; }
    }
}
