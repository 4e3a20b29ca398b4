using UnityEngine;

/// <summary>
/// A visitor character in the scene. During a visit it stands at a parking slot with the farm
/// event (quest) it brought; bubbles float over its model.
/// </summary>
public class FarmVisitor : MonoBehaviour {

    private GameObject _visitorModel;
    private object _farmEvent;
    private ParkingSlot _slot;

    public Person person { get; set; }

    /// <summary>
    /// Comes to the slot with the farm event.
    /// </summary>
    public void StartVisit(object farmEvent, ParkingSlot slot) {
        _farmEvent = farmEvent;
        _slot = slot;
        slot.visitor = this;
        slot.visitorName = visitorName;
        gameObject.SetActive(true);
        transform.position = slot.position;
        transform.rotation = slot.rotation;
        if (person != null) {
            person.OnVisit();
        }
    }

    /// <summary>
    /// Leaves the slot and the farm.
    /// </summary>
    public void EndVisit() {
        if (_slot != null) {
            _slot.visitor = null;
            _slot.visitorName = null;
            _slot = null;
        }
        _farmEvent = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The visitor's name: the object's name without its "Visitor" prefix.
    /// </summary>
    public string visitorName {
        get { return name.StartsWith("Visitor") ? name.Substring("Visitor".Length) : name; }
    }

    public object farmEvent { get { return _farmEvent; } }

    /// <summary>
    /// The "Model" child, or the visitor itself when it has none.
    /// </summary>
    public GameObject visitorModel {
        get {
            if (_visitorModel == null) {
                Transform model = transform.Find("Model");
                _visitorModel = model != null ? model.gameObject : gameObject;
            }
            return _visitorModel;
        }
    }

    public ParkingSlot slot { get { return _slot; } }

    public bool isVisiting { get { return _slot != null; } }
}
