using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the city traffic going: the vehicles under /City/Traffic drive from the spawn waypoints
/// (/City/Traffic/Spawns) along the roads. A vehicle that ended its route, stood still too long
/// or is caught in a circle of vehicles waiting for each other starts again from a spawn point.
/// </summary>
public class TrafficController : MonoBehaviour {

    private const float CHECK_INTERVAL = 2f;
    private static readonly TimeSpan MAX_STOP_TIME = TimeSpan.FromSeconds(20);

    private List<WaypointMovementController> _vehicles = new List<WaypointMovementController>();
    private List<Waypoint> _spawns = new List<Waypoint>();

    private void Start() {
        GameObject traffic = GameObject.Find("/City/Traffic");
        if (traffic != null) {
            _vehicles = traffic.GetComponentsInChildren<WaypointMovementController>(true)
                .Where(v => !(v is DeliveryTruck)).ToList();
            Transform spawns = traffic.transform.Find("Spawns");
            if (spawns != null) {
                _spawns = spawns.GetComponentsInChildren<Waypoint>(true).ToList();
            }
        }
        if (_vehicles.Count > 0 && _spawns.Count > 0) {
            StartCoroutine(Watch());
        }
    }

    private IEnumerator Watch() {
        var wait = new WaitForSeconds(CHECK_INTERVAL);
        while (true) {
            foreach (WaypointMovementController vehicle in _vehicles) {
                if (NeedsRestart(vehicle)) {
                    Restart(vehicle);
                }
            }
            yield return wait;
        }
    }

    private bool NeedsRestart(WaypointMovementController vehicle) {
        if (!vehicle.gameObject.activeSelf || vehicle.currentWaypoint == null) {
            return true;
        }
        if (vehicle.isMoving) {
            return false;
        }
        return vehicle.currentWaypoint.Next(Waypoint.Destination.EXPLORE) == null
            || vehicle.timeSinceLastStop > MAX_STOP_TIME
            || (vehicle.isWaitingForClearRoad() && vehicle.FindCycle());
    }

    /// <summary>
    /// Puts the vehicle on a random spawn point out of the player's sight when possible.
    /// </summary>
    private void Restart(WaypointMovementController vehicle) {
        List<Waypoint> hidden = _spawns.Where(w => !Utils.IsPointVisible(w.transform.position)).ToList();
        List<Waypoint> choice = hidden.Count > 0 ? hidden : _spawns;
        vehicle.gameObject.SetActive(true);
        vehicle.FollowPath(choice[UnityEngine.Random.Range(0, choice.Count)]);
    }
}
