// Stand-in of the Unity engine: WheelHit, where a wheel touches the ground.
namespace UnityEngine
{
	public struct WheelHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float force { get; set; }
		public Collider collider { get; set; }
	}
}
