using UnityEngine;

/// <summary>
/// A vehicle standing on the map (the tractor); its VehicleBuilding sets it up once the game has
/// found it. It moves by physics through its Rigidbody.
/// </summary>
public abstract class MapVehicle : MapObject {

    protected Rigidbody _rigidbody;
    private int _collisionLayer;

    protected override void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
        _collisionLayer = gameObject.layer;
        base.Awake();
    }

    /// <summary>
    /// Puts the vehicle and all its parts on the layer.
    /// </summary>
    protected void SetCollisionLayer(int layer) {
        foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// The layer the vehicle normally collides on.
    /// </summary>
    protected int currentCollisionLayer {
        get { return _collisionLayer; }
    }
}
