using UnityEngine;

/// <summary>
/// The truck that takes delivered orders from the orders board away to the city along the road.
/// When it gets there it is put away and TRUCK_LEFT goes out.
/// </summary>
public class DeliveryTruck : WaypointMovementController {

    /// <summary>
    /// Where the truck sets off, by the orders board.
    /// </summary>
    public Waypoint start;

    private Order _order;

    /// <summary>
    /// Takes the order away to the city.
    /// </summary>
    public void Deliver(Order order) {
        _order = order;
        gameObject.SetActive(true);
        FollowPath(start, Waypoint.Destination.CITY);
    }

    protected override void OnRouteDestinationReached() {
        Events.Trigger(GameEvent.Type.TRUCK_LEFT, _order);
        _order = null;
        gameObject.SetActive(false);
    }

    public bool isDelivering {
        get { return _order != null; }
    }
}
