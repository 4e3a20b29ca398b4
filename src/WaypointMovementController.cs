/*
 * Moves a rigidbody along a chain of Waypoints toward a Destination, negotiating passage with each
 * waypoint through integer tickets kept per waypoint. FollowPath places the vehicle on a start
 * waypoint and runs OnDestinationReached, which keeps approaching the current waypoint, parks on a
 * lock and waits for triggerCallback, or advances to Next(destination). _currentWaypoint equals
 * _previousWaypoint while parked and differs once the vehicle moves on; OnWaypointTrigger relies
 * on this. While moving, a coroutine sphere-casts ahead, stops for vehicles, and retries through
 * Invoke until the road is clear, recording blockers in a graph that FindCycle walks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WaypointMovementController : MovementController {
	private Waypoint _currentWaypoint;
	/// <summary>
	/// Set on every arrival; OnWaypointTrigger compares it with _currentWaypoint to tell whether
	/// the vehicle is still parked.
	/// </summary>
	private Waypoint _previousWaypoint;
	/// <summary>
	/// The next waypoint whose triggerCallback was subscribed while this vehicle waits; cleared
	/// when the vehicle leaves.
	/// </summary>
	private Waypoint _awaitedWaypoint;
	private Waypoint.Destination _destination;
	private Vector3 _targetWaypointPosition;

	private LayerMask _vehicleMask;
	private Coroutine _collisionCheck;
	private bool _waitingForTrigger;
	/// <summary>
	/// MaxValue marks the vehicle as moving, so timeSinceLastStop is negative until OnStop records
	/// a real time.
	/// </summary>
	private DateTime _lastStopTime = DateTime.MaxValue;
	/// <summary>
	/// Tickets handed out by each waypoint's callbacks; a waypoint with no entry reads as 0 through
	/// GetTicket.
	/// </summary>
	private Dictionary<Waypoint, int> _tickets = new Dictionary<Waypoint, int>();
	/// <summary>
	/// Controllers this one stopped for; the edges of the graph searched by FindCycle.
	/// </summary>
	private List<WaypointMovementController> _collidedObjects = new List<WaypointMovementController>();

	public override void Awake() {
		base.Awake();
		_vehicleMask = LayerMask.GetMask("Vehicle", "MapVehicle");
	}

	public void FollowPath(Waypoint waypoint, Waypoint.Destination destination = Waypoint.Destination.EXPLORE) {
		// Moving both rigidbody and transform, then syncing, makes the teleport take effect before
		// any new move is planned.
		_rigidBody.MovePosition(waypoint.transform.position);
		transform.position = waypoint.transform.position;
		if (waypoint.inheritRotation) {
			_rigidBody.MoveRotation(waypoint.transform.rotation);
			transform.localRotation = waypoint.transform.rotation;
		}
		Utils.PhysicsSyncTransforms();
		// The old waypoint is released first so its tickets and trigger subscriptions are not left
		// behind.
		if (_currentWaypoint != null) {
			OnWaypointLeft(_currentWaypoint);
		}
		_currentWaypoint = waypoint;
		_destination = destination;
		// The vehicle now sits exactly on the waypoint, so the 0.5 distance check passes and the
		// arrival logic runs at once.
		OnDestinationReached();
	}

	sealed protected override void OnDestinationReached() {
		// An unlocked waypoint more than 0.5 units away is still being approached; a locked one
		// counts as reached at any distance.
		if (!_currentWaypoint.isLocked && Vector3.Distance(_currentWaypoint.transform.position, _rigidBody.position) > 0.5f) {
			ContinueToWaypoint(_currentWaypoint);
			return;
		}

		OnWaypointReached(_currentWaypoint);
		_previousWaypoint = _currentWaypoint;
		var ticket = GetTicket(_currentWaypoint);
		// A waypoint locked for our ticket holds the vehicle here unless it carries
		// DoNotApproachIfLocked, in which case the vehicle goes on to look for the next waypoint.
		if (_currentWaypoint.IsLocked(ticket) && ((_currentWaypoint.generalFlags & Waypoint.Flag.DoNotApproachIfLocked) == 0)) {
			_waitingForTrigger = true;
			return;
		}
		Waypoint nextWaypoint = _currentWaypoint.Next(_destination);
		if (nextWaypoint == null) {
			base.OnDestinationReached();
			OnRouteDestinationReached();
		} else {
			// Request the ticket NOW when we're in previous waypoint.
			var nextTicket = GetTicket(nextWaypoint);
			// The next waypoint is approached before _currentWaypoint changes and before the
			// previous one is left, so the previous waypoint's release happens after the new
			// approach is registered.
			if (nextWaypoint.CanApproach(nextTicket)) {
				ContinueToWaypoint(nextWaypoint);
				_currentWaypoint = nextWaypoint;
				OnWaypointLeft(_previousWaypoint);
			} else {
				// Otherwise the vehicle waits: it subscribes to the next waypoint's triggers and
				// stores the ticket that the current waypoint returns from OnTrigger(true).
				nextWaypoint.triggerCallback += OnWaypointTrigger;
				_awaitedWaypoint = nextWaypoint;
				_tickets[_currentWaypoint] = _currentWaypoint.OnTrigger(true);
				_waitingForTrigger = true;
			}
		}
	}

	private int GetTicket(Waypoint waypoint) {
		int ticket = 0;
		_tickets.TryGetValue(waypoint, out ticket);
		return ticket;
	}

	private void OnWaypointLeft(Waypoint waypoint) {
		// OnLeft may hand back a new ticket for the waypoint, which replaces the stored one.
		waypoint.OnLeft((w, ticket) => { _tickets[w] = ticket; });
		waypoint.triggerCallback -= OnWaypointTrigger;
		// A next waypoint still awaited is let go too, so it calls no vehicle that left.
		if (_awaitedWaypoint != null) {
			_awaitedWaypoint.triggerCallback -= OnWaypointTrigger;
			_awaitedWaypoint = null;
		}
	}

	private void OnWaypointTrigger(Waypoint waypoint, bool isOn) {
		// An "off" trigger matters only while parked; from the awaited next waypoint it drops that
		// wait and resets the current waypoint's trigger and ticket, and from the current waypoint
		// it reruns the arrival logic.
		if (!isOn && _currentWaypoint == _previousWaypoint) {
			if (waypoint != _currentWaypoint) {
				waypoint.triggerCallback -= OnWaypointTrigger;
				_awaitedWaypoint = null;
				_currentWaypoint.OnTrigger(false);
				_tickets[_currentWaypoint] = 0;
			} else {
				OnDestinationReached();
			}
			_waitingForTrigger = false;
		}
		// An "on" trigger from the waypoint being approached restarts the move with forced
		// rotation.
		if (waypoint == _currentWaypoint) {
			if (isOn) {
				MoveToWaypoint(_currentWaypoint, true);
			}
		}
	}

	/// <summary>
	/// Subclass hooks: the first runs on every arrival before the lock checks, the second only when
	/// Next returns null.
	/// </summary>
	protected virtual void OnWaypointReached(Waypoint waypoint) { }
	protected virtual void OnRouteDestinationReached() { }

	public override bool HasTargetRotation() {
		// Counts the rotation as reached once within 45 degrees of the target.
		return (Quaternion.Angle(_targetRotation, _rigidBody.rotation) <= 45f);
	}

	private void ContinueToWaypoint(Waypoint waypoint) {
		// Subscribes before moving so that triggers fired during the approach are received.
		waypoint.triggerCallback += OnWaypointTrigger;
		waypoint.OnApproaching((w, ticket) => { _tickets[w] = ticket; });
		switch (waypoint.interpolator) {
			case Waypoint.Interpolator.Accelerate:
				SetInterpolator(new AccelerateInterpolator());
				break;
			case Waypoint.Interpolator.Decelerate:
				SetInterpolator(new DecelerateInterpolator());
				break;
			case Waypoint.Interpolator.AccelerateDecelerate:
				SetInterpolator(new SigmoidalInterpolator());
				break;
			default:
				SetInterpolator(null);
				break;
		}
		MoveToWaypoint(waypoint);
	}

	private void MoveToWaypoint(Waypoint waypoint, bool forceRotation = false) {
		MoveToWaypointPosition(waypoint, waypoint.GetPosition(), forceRotation);
	}

	private void MoveToWaypointPosition(Waypoint waypoint, Vector3 waypointPosition, bool forceRotation = false) {
		_targetWaypointPosition = waypointPosition;
		if (waypoint.inheritRotation || forceRotation) {
			MoveToTarget(waypointPosition, waypoint.transform.rotation, true);
		} else {
			MoveToTarget(waypointPosition, true);
		}

		// Only when MoveToTarget actually started a move: clear the stop time and replace any
		// running collision coroutine, so at most one runs.
		if (isMoving) {
			_lastStopTime = DateTime.MaxValue;

			if (_collisionCheck != null) {
				StopCoroutine(_collisionCheck);
			}
			if (ShouldCheckCollisions(waypoint)) {
				_collisionCheck = StartCoroutine(UpdateCollisionCheck(waypoint));
			}
		}
	}

	public override void OnStop() {
		base.OnStop();
		// Read by timeSinceLastStop.
		_lastStopTime = Utils.CurrentTime();
	}

	override protected void HandleTrigerCollision(Collider other) { }

	protected virtual void OnCollisionEnter(Collision collision) {
		// Only vehicle-layer hits count, and only while this vehicle is moving.
		if (!Utils.MatchesLayerMask(collision.gameObject, _vehicleMask) || !isMoving)
			return;

		// No check need for objects that are out of camera. They can't be seen by the player anyway.
		if (!Utils.IsOutOfCamera(_rigidBody.position)) {
			// Invoke finds the method by name, so renaming CheckIfCanRecoverFromCollision stops
			// the retry.
			Invoke("CheckIfCanRecoverFromCollision", 5f);
			StopMoving();
		}
	}

	protected virtual bool ShouldCheckCollisions(Waypoint waypoint) {
		return waypoint.shouldCheckCollisions;
	}

	private IEnumerator UpdateCollisionCheck(Waypoint waypoint) {
		// Waits 0.2 s after the move starts, then checks once per frame while moving.
		yield return new WaitForSeconds(0.2f);
		while (isMoving) {
			RaycastHit hit;
			if (CheckForObjectAhead(waypoint, out hit)) {
				StopMoving();
				// Retries after 2 s when the player is ahead, otherwise after 1 s.
				Invoke("CheckIfCanRecoverFromCollision", hit.collider.CompareTag("Player") ? 2f : 1f);
			}
			yield return null;
		}
	}

	private bool CheckForObjectAhead(Waypoint waypoint, out RaycastHit hit) {
		// Check if something is in front of us using all vehicle masks.
		Vector3 direction = (waypoint.transform.position - _rigidBody.position).normalized;
		// Casts a 0.3-radius sphere up to 3 units toward the waypoint's transform position, on
		// vehicle layers only.
		if (Physics.SphereCast(_rigidBody.position, 0.3f, direction, out hit, 3f, _vehicleMask)) {
			// No check need for objects that are out of camera. They can't be seen by the player anyway.
			bool isValid = !Utils.IsOutOfCamera(_rigidBody.position) && (
							ShouldCheckCollisions(waypoint) || hit.collider.CompareTag("Player")
						);
			if (isValid) {
				var moveController = hit.collider.GetComponentInParent<WaypointMovementController>();
				if (moveController != null) {
					// Yielding is one-sided: if A records B first, B finds A.IsInCollisionWith(B)
					// true and keeps moving, so the pair does not block each other.
					if (moveController.IsInCollisionWith(this) || moveController._waitingForTrigger) {
						// If the vehicle ahead is waiting for a trigger or collided with us then we don't mind.
						return false;
					} else if (!IsInCollisionWith(moveController)) {
						// The check keeps each blocker listed only once.
						_collidedObjects.Add(moveController);
					}
				}
			}
			// A valid hit with no controller, such as the player, still stops this vehicle.
			return isValid;
		}
		return false;
	}

	public bool IsInCollisionWith(WaypointMovementController other) {
		return _collidedObjects.Contains(other);
	}

	public bool isWaitingForClearRoad() {
		// True only while stopped with at least one recorded blocker.
		return _collidedObjects.Count > 0 && !isMoving;
	}

	public bool FindCycle() {
		// Reports whether the blockers lead back to this controller, for example A to B to C to A.
		return FindCycle(this, new HashSet<WaypointMovementController>());
	}

	/// <summary>
	/// Recursive depth-first search; each controller is searched once.
	/// </summary>
	private bool FindCycle(WaypointMovementController start, HashSet<WaypointMovementController> visited) {
		// Checked before marking this controller visited, so a direct edge back to start is found
		// from any node.
		if (_collidedObjects.Contains(start))
			return true;
		// A node already searched returns false, which ends recursion around cycles that do not
		// pass through start.
		if (!visited.Add(this))
			return false;
		foreach (WaypointMovementController obj in _collidedObjects) {
			if (obj.FindCycle(start, visited))
				return true;
		}
		return false;
	}

	private void CheckIfCanRecoverFromCollision() {
		if (_currentWaypoint == null) {
			return;
		}
		RaycastHit hit;
		if (CheckForObjectAhead(_currentWaypoint, out hit)) {
			Invoke("CheckIfCanRecoverFromCollision", hit.collider.CompareTag("Player") ? 2f : 1f);
		} else {
			// Road clear: forget the blockers and resume toward the stored target position rather
			// than calling GetPosition again.
			_collidedObjects.Clear();
			MoveToWaypointPosition(_currentWaypoint, _targetWaypointPosition, false );
		}
	}

	// Reset on disable
	private void OnDisable() {
		// Cancels the pending retry, releases the current waypoint and drops all tickets;
		// _currentWaypoint itself is kept.
		CancelInvoke("CheckIfCanRecoverFromCollision");
		_collidedObjects.Clear();
		if (_currentWaypoint != null) {
			OnWaypointLeft(_currentWaypoint);
		}
		_tickets.Clear();
		_waitingForTrigger = false;
	}

	/*------[PATH FINDING]------*/

	public Waypoint FindWaypoint(Waypoint from, Waypoint.Destination start, Waypoint.Destination destination, double travelTime, Road turnBack, bool canPassCamera = true) {
		// With this class's GetMovementSpeed, the division gives 1 when a current waypoint exists.
		float speedModifier = currentWaypoint == null ? 1f : currentWaypoint.speedModifier;
		float speed = GetMovementSpeed() / speedModifier;
		// Distance covered in travelTime; with speed 1 and 10 s, segments of 4, 4 and 4 leave 2
		// after the second segment, so the third waypoint is returned.
		float distance = speed * (float)travelTime;
		Waypoint next = from;
		bool wasVisible = Utils.IsPointVisible(next.transform.position);
		while (distance > 0f) {
			Waypoint lastWaypoint = next;
			next = next.Next(destination);
			if (next == null) {
				// At the end of the route, turn back once via turnBack toward start; when already
				// headed to start, or with no road to turn back on, give up.
				if (destination == start || turnBack == null) {
					return null;
				} else {
					// After the destination switches to start, a second route end returns null, so
					// the vehicle turns back at most once.
					destination = start;
					next = turnBack.outgoing;
				}
			}
			// wasVisible is taken once, at from; starting out of view, the walk stops at the
			// waypoint just before the first visible one.
			if (!canPassCamera) {
				bool isVisible = Utils.IsPointVisible(next.transform.position);
				if (!wasVisible && isVisible) {
					return lastWaypoint;
				}
			}
			distance -= Vector3.Distance(lastWaypoint.transform.position, next.transform.position);
		}
		return next;
	}

	/* PROPERTIES */

	public override float GetMovementSpeed() {
		// Falls back to 1 when no waypoint is set.
		return _currentWaypoint == null ? 1f : _currentWaypoint.speedModifier;
	}

	public Waypoint currentWaypoint {
		get { return _currentWaypoint; }
	}

	public TimeSpan timeSinceLastStop {
		get { return Utils.CurrentTime() - _lastStopTime; }
	}
}
