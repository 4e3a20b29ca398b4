/*
 * Moves a farm visitor along a chain of waypoints and drives the "IsMoving" animator flag. It also
 * acts as a state machine callback: each time the animation turns IsMoving on while the visitor is
 * walking, idle and unfocused, it randomly either heads to a waypoint or turns 90 degrees.
 * StartWalking must run first, because it places the visitor and sets the walking flag.
 */
using UnityEngine;

public class VisitorWalkController : MovementController, StateMachineCallback {

	private Waypoint _currentWaypoint;
	private Animator _animator;
	private bool _walking;
	private bool _focused;

	public Waypoint currentWaypoint { get { return _currentWaypoint; } }

	public VisitorWalkController() {}

	public override void Awake() {
		base.Awake();
		SetAutoLocation(false);
		_animator = GetComponentInChildren<Animator>();
	}

	public float GetDefaultValueFrequency(string parameterName) {
		if(parameterName.Equals("IsMoving")) {
			// Returns 1 when the visitor is not walking or is focused, and -1 while walking
			// freely. Any other parameter gets -1.
			return !_walking || _focused ? 1f : -1f;
		}
		return -1f;
	}

	public void OnParemeterValueChanged(string parameterName) {
		// Acts only when the animation has just turned IsMoving on while walking, idle and
		// unfocused.
		if(_walking && parameterName.Equals("IsMoving") && _animator.GetBool(parameterName) && !isMoving && !_focused) {
			if(Random.value < 0.5f) {
				// Heads to the current waypoint if it has not been reached yet, otherwise to the
				// next one.
				MoveToWaypoint(!IsCurrentWaypointReached() ? _currentWaypoint : _currentWaypoint.Next());
			} else {
				// Otherwise the visitor turns 90 degrees left or right on the spot.
				SetRotation(_rigidBody.rotation * Quaternion.Euler(0, 90 * Utils.RandomSign(), 0));
			}
		}
	}

	private bool IsCurrentWaypointReached() {
		// Counts as reached within 0.01 units of the waypoint. With no waypoint, it is never
		// reached.
		return _currentWaypoint != null && Vector3.Distance(_rigidBody.position, _currentWaypoint.transform.position) < 0.01f;
	}

	public void OnFocus(bool focusGained) {
		// On gaining focus the visitor turns to the camera, and while focused it does not start
		// new moves.
		if(focusGained) LookAtCamera();
		_focused = focusGained;
	}

	protected override void SetIsMoving(bool moving) {
		base.SetIsMoving(moving);
		// Skips the animator when it is missing or inactive, so it can be called during setup.
		if(_animator && _animator.isActiveAndEnabled) _animator.SetBool("IsMoving", moving);
	}

	public void StartWalking(Waypoint waypoint) {
		_walking = true;
		// Teleports to the start waypoint and syncs physics, so the rigidbody starts its move from
		// the new spot.
		transform.position = waypoint.transform.position;
		Utils.PhysicsSyncTransforms();
		MoveToWaypoint(waypoint.Next());
	}

	public void StopWalking() {
		_walking = false;
		if(isMoving) StopMoving();
	}

	private void MoveToWaypoint(Waypoint waypoint, bool forceRotation = false) {
		_currentWaypoint = waypoint;
		// The waypoint's rotation is applied only when it asks for it or the caller forces it.
		if(waypoint.inheritRotation || forceRotation) {
			MoveToTarget(waypoint.GetPosition(), waypoint.transform.rotation);
		} else {
			MoveToTarget(waypoint.GetPosition());
		}
	}

	public override float GetMovementSpeed() {
		// Speed defaults to 1 until a waypoint is set.
		return _currentWaypoint == null ? 1 : _currentWaypoint.speedModifier;
	}
}
