/*
 * Drives a vehicle through pairs of WheelColliders grouped by axle. Move applies the steer angle
 * to steering axles and motor torque, brake torque and speed-scaled particle emission to motor
 * axles, then snaps every wheel's visual child to its collider pose. IsGrounded requires every
 * wheel on every axle to touch ground. Antiroll compares how far each wheel's suspension travels
 * and pushes the two sides in opposite directions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class WheelVehicle : ControlledVehicle {
	[Serializable]
	public class AxleInfo {
		public WheelCollider leftWheel;
		public WheelCollider rightWheel;

		public ParticleSystem leftParticle;
		public ParticleSystem rightParticle;

		public bool motor; // is this wheel attached to motor?
		public bool steering; // does this wheel apply steer angle?
	}

	/// <summary>
	/// Each WheelCollider's transform needs its visual wheel as child 0, because StickWheelToAxle
	/// reads it.
	/// </summary>
	public List<AxleInfo> axleInfos;

	override protected bool IsGrounded() {
		// An empty axle list counts as grounded.
		return axleInfos.TrueForAll(axle => axle.leftWheel.isGrounded && axle.rightWheel.isGrounded);
	}

	override protected void Move(float torque, float brakeTorque, float turnAngle) {
		// finds the corresponding visual wheel
		// correctly applies the transform
		foreach (AxleInfo axleInfo in axleInfos) {
			if (axleInfo.steering) {
				axleInfo.leftWheel.steerAngle = turnAngle;
				axleInfo.rightWheel.steerAngle = turnAngle;
			}
			if (axleInfo.motor) {
				axleInfo.leftWheel.motorTorque = torque;
				axleInfo.rightWheel.motorTorque = torque;

				// Emission scales with squared speed: a speed of 2 gives 4 × 10 = 40.
				float emission = _currentVelocitySqrMagnitude * 10;
				// Brake torque is applied only to motor axles.
				axleInfo.leftWheel.brakeTorque = brakeTorque;
				Utils.SetEmissionRate(axleInfo.leftParticle, emission);

				axleInfo.rightWheel.brakeTorque = brakeTorque;
				Utils.SetEmissionRate(axleInfo.rightParticle, emission);
			}
			StickWheelToAxle(axleInfo.leftWheel);
			StickWheelToAxle(axleInfo.rightWheel);
		}
	}

	public void StickWheelToAxle(WheelCollider collider) {
		// Throws if the collider has no child.
		Transform visualWheel = collider.transform.GetChild( 0 );
		Vector3 position;
		Quaternion rotation;
		collider.GetWorldPose(out position, out rotation);
		visualWheel.transform.position = position;
		visualWheel.transform.rotation = rotation;
	}

	private void Antiroll(AxleInfo axle) {
		WheelHit hit;
		// 1.0 means fully extended and is kept for a wheel off the ground.
		float travelL = 1.0f;
		float travelR = 1.0f;

		bool groundedL = axle.leftWheel.GetGroundHit(out hit);
		if (groundedL) {
			Vector3 hitPos = axle.leftWheel.transform.InverseTransformPoint(hit.point);
			// A hit 0.6 below the wheel, with radius 0.4 and suspension distance 0.4, gives (0.6 −
			// 0.4) / 0.4 = 0.5.
			travelL = (-hitPos.y - axle.leftWheel.radius) / axle.leftWheel.suspensionDistance;
		}

		bool groundedR = axle.rightWheel.GetGroundHit(out hit);
		if (groundedR) {
			Vector3 hitPos = axle.rightWheel.transform.InverseTransformPoint(hit.point);
			travelR = (-hitPos.y - axle.rightWheel.radius) / axle.rightWheel.suspensionDistance;
		}

		// Uses the right wheel's spring for both sides; the more compressed side, the one with
		// lower travel, is pushed up and the other side down.
		float forceLR = (travelL - travelR) * axle.rightWheel.suspensionSpring.spring;

		if (groundedL) {
			_rigidbody.AddForceAtPosition(axle.leftWheel.transform.up * -forceLR, axle.leftWheel.transform.position);
		}
		if (groundedR) {
			_rigidbody.AddForceAtPosition(axle.rightWheel.transform.up * forceLR, axle.rightWheel.transform.position);
		}
	}
}
