using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The board of global events in the city. Its GlobalEventController (a component on the same
/// object) runs the events; clicking the board opens the events panel. It unlocks at the
/// MIN_FARM_LEVEL of the Buildings sheet; boards with other conditions name the events after
/// which to check again (GetUnlockCheckEvents).
/// </summary>
public class EventsBoard : NetworkComponent {

    private GlobalEventController _eventController;
    private bool _unlocked;

    public EventsBoard() {}

    public GlobalEventController eventController {
        get {
            if (_eventController == null) {
                _eventController = GetComponent<GlobalEventController>();
            }
            return _eventController;
        }
    }

    public override int GetFarmMinLevel() {
        return Building.GetParameter<int>(GetType(), Params.MIN_FARM_LEVEL);
    }

    /// <summary>
    /// Events after which the board checks whether it got unlocked.
    /// </summary>
    protected virtual GameEvent.Type[] GetUnlockCheckEvents() {
        return new[] { GameEvent.Type.FARM_LEVEL };
    }

    protected override void OnGameLoaded() {
        base.OnGameLoaded();
        _unlocked = IsUnlocked();
        Events.Register(OnUnlockCheck, GetUnlockCheckEvents());
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Events.Unregister(OnUnlockCheck, GetUnlockCheckEvents());
    }

    private void OnUnlockCheck(GameEvent ev) {
        if (!_unlocked && IsUnlocked()) {
            _unlocked = true;
            OnObjectUnlocked(true);
        }
    }

    /// <summary>
    /// A locked board is handled by the base; an unlocked one opens the events panel.
    /// </summary>
    public override bool OnClick(PointerEventData eventData) {
        if (base.OnClick(eventData)) {
            return true;
        }
        UIController.instance.ShowEventsPanel(eventController);
        return true;
    }
}
