// Stand-in of the Unity engine: JointSpring, a spring's settings (WheelCollider suspension).
namespace UnityEngine
{
	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}
}
