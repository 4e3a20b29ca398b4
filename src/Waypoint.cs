using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A point of a road or walkway. Waypoints link to the next ones; each link leads toward a
/// destination, so movers pick their way with Next(destination). An exclusive waypoint lets one
/// mover approach at a time (it holds the ticket); a locked one holds everybody until opened.
/// Movers waiting at a waypoint trigger it on, and hear through triggerCallback when a waypoint
/// opens (isOn false).
/// </summary>
public class Waypoint : MonoBehaviour {

    public enum Destination {
        EXPLORE = 0,
        FARM,
        CITY,
        PARKING
    }

    [Flags]
    public enum Flag {
        None = 0,
        DoNotApproachIfLocked = 1
    }

    public enum Interpolator {
        Linear = 0,
        Accelerate,
        Decelerate,
        AccelerateDecelerate
    }

    /// <summary>
    /// Waypoints reachable from here, and the destination each one leads to (EXPLORE: anywhere).
    /// </summary>
    public List<Waypoint> next = new List<Waypoint>();
    public List<Destination> nextDestinations = new List<Destination>();

    public Flag generalFlags;
    public Interpolator interpolator;
    public bool inheritRotation;
    public bool shouldCheckCollisions = true;
    public bool exclusive;
    public float speedModifier = 1f;
    /// <summary>
    /// Radius around the waypoint within which GetPosition spreads movers.
    /// </summary>
    public float spread;

    [SerializeField]
    private bool _locked;

    private int _holder;
    private static int _lastTicket;

    public event Action<Waypoint, bool> triggerCallback = (w, isOn) => { };

    /// <summary>
    /// A next waypoint leading to the destination, picked at random among equals; links marked
    /// EXPLORE serve when none leads there. Null at the end of the way.
    /// </summary>
    public Waypoint Next(Destination destination) {
        var candidates = new List<Waypoint>();
        for (int i = 0; i < next.Count; i++) {
            if (GetDestination(i) == destination) {
                candidates.Add(next[i]);
            }
        }
        if (candidates.Count == 0) {
            for (int i = 0; i < next.Count; i++) {
                if (GetDestination(i) == Destination.EXPLORE) {
                    candidates.Add(next[i]);
                }
            }
        }
        return candidates.Count == 0 ? null : candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }

    public Waypoint Next() {
        return Next(Destination.EXPLORE);
    }

    private Destination GetDestination(int index) {
        return index < nextDestinations.Count ? nextDestinations[index] : Destination.EXPLORE;
    }

    /// <summary>
    /// The waypoint's position, spread at random within its radius.
    /// </summary>
    public Vector3 GetPosition() {
        Vector2 offset = UnityEngine.Random.insideUnitCircle * spread;
        return transform.position + new Vector3(offset.x, 0, offset.y);
    }

    public bool isLocked {
        get { return _locked; }
    }

    /// <summary>
    /// Locks or opens the waypoint; opening tells the waiting movers.
    /// </summary>
    public void SetLocked(bool locked) {
        _locked = locked;
        triggerCallback(this, locked);
    }

    /// <summary>
    /// Whether the mover holding the ticket is held here: a lock holds every mover alike.
    /// </summary>
    public bool IsLocked(int ticket) {
        return _locked;
    }

    /// <summary>
    /// Open, and for an exclusive waypoint free or held by this ticket.
    /// </summary>
    public bool CanApproach(int ticket) {
        return !_locked && (!exclusive || _holder == 0 || _holder == ticket);
    }

    /// <summary>
    /// A mover heads here; an exclusive waypoint hands it the ticket while free.
    /// </summary>
    public void OnApproaching(Action<Waypoint, int> ticketCallback) {
        if (exclusive && _holder == 0) {
            _holder = NewTicket();
            ticketCallback(this, _holder);
        }
    }

    /// <summary>
    /// A mover leaves; an exclusive waypoint takes its ticket back and tells the waiting movers it
    /// is free.
    /// </summary>
    public void OnLeft(Action<Waypoint, int> ticketCallback) {
        if (exclusive && _holder != 0) {
            _holder = 0;
            ticketCallback(this, 0);
            triggerCallback(this, false);
        }
    }

    /// <summary>
    /// A mover starts (on) or stops (off) waiting here. Starting gives it a waiting ticket.
    /// </summary>
    public int OnTrigger(bool isOn) {
        triggerCallback(this, isOn);
        return isOn ? NewTicket() : 0;
    }

    private static int NewTicket() {
        return ++_lastTicket;
    }
}
