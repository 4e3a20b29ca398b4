// Stand-in of the Unity engine: Collision, what OnCollision* messages receive (raised by PhysicsWorld after each fixed step).
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; set; }
		public Rigidbody rigidbody { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public Vector3 impulse { get; set; }

		public GameObject gameObject { get { return collider != null ? collider.gameObject : (rigidbody != null ? rigidbody.gameObject : null); } }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
	}
}
