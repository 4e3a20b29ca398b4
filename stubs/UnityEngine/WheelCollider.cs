// Stand-in of the Unity engine: WheelCollider; it touches the ground when a non-trigger collider lies within its radius and suspension below it, and then drives its body (PhysicsWorld).
using System.Collections.Generic;

namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		private bool _grounded;
		private WheelHit _hit;
		internal float _rpm;

		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public float steerAngle { get; set; }
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float mass { get; set; } = 20f;
		public float rpm { get { return _rpm; } }

		public bool isGrounded { get { return _grounded; } }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = _hit;
			return _grounded;
		}

		/// <summary>A wheel on the ground rests on it; one in the air hangs at full suspension travel below its transform.</summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = _grounded ? _hit.point + transform.up * radius : transform.position - transform.up * suspensionDistance;
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}

		/// <summary>Casts down from the wheel's centre over its radius and suspension against the ground colliders (not its own body's).</summary>
		internal bool UpdateGround(List<Collider> ground)
		{
			Ray ray = new Ray(transform.position, -transform.up);
			float reach = radius + suspensionDistance, best = float.PositiveInfinity;
			_grounded = false;
			foreach (Collider collider in ground) {
				float distance;
				if (collider.bounds.IntersectRay(ray, out distance) && distance >= 0f && distance <= reach && distance < best) {
					best = distance;
					_grounded = true;
					_hit = new WheelHit { point = ray.GetPoint(distance), normal = Vector3.up, collider = collider, force = mass * -Physics.gravity.y };
				}
			}
			return _grounded;
		}
	}
}
