// Stand-in of the Unity engine: Collider; physics queries and contacts see it by its world bounds (PhysicsWorld).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>Order of creation: names a contact pair in the physics world.</summary>
		internal int _physicsId;

		/// <summary>The Rigidbody this collider moves with: the nearest one on it or above it.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>World-space box around the collider: empty at the object's position unless the shape says more.</summary>
		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>Casts the ray against this collider alone (its bounds).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			if (!enabled || !bounds.IntersectRay(ray, out distance)) return false;
			distance = Mathf.Max(0f, distance);
			if (distance > maxDistance) return false;
			hitInfo.point = ray.GetPoint(distance);
			hitInfo.distance = distance;
			hitInfo.collider = this;
			return true;
		}

		public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
	}
}
