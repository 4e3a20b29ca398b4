// Stand-in of the Unity engine: WheelCollider; no ground is simulated, so the wheel never touches it and sits at its transform.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public float steerAngle { get; set; }
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float mass { get; set; } = 20f;
		public float rpm { get { return 0f; } }

		public bool isGrounded { get { return false; } }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return false;
		}

		/// <summary>A wheel in the air hangs at full suspension travel below its transform.</summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position - transform.up * suspensionDistance;
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
	}
}
