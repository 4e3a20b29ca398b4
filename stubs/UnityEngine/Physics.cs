// Stand-in of the Unity engine: Physics, by world axis-aligned bounds: queries hit enabled colliders on active objects; each fixed step moves bodies and raises contacts (PhysicsWorld).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		private static readonly bool[,] _ignoredLayers = new bool[32, 32];

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(ray, 0f, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(new Ray(origin, direction), radius, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, radius, maxDistance, layerMask).ToArray();
		}

		/// <summary>Colliders whose bounds meet the box (its orientation is not used), written to results; their number.</summary>
		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers)
		{
			Bounds box = new Bounds(center, halfExtents * 2f);
			return Fill(results, c => c.bounds.Intersects(box), mask);
		}

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
		{
			return Fill(results, c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius, layerMask);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			_ignoredLayers[layer1, layer2] = ignore;
			_ignoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return _ignoredLayers[layer1, layer2];
		}

		/// <summary>Transforms are the only truth here, so there is nothing to sync.</summary>
		public static void SyncTransforms()
		{
		}

		/// <summary>
		/// Hits of the ray (swept by radius) on the bounds of the colliders in the mask, nearest first. As in
		/// Unity, a collider the cast starts inside is not hit.
		/// </summary>
		private static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in PhysicsWorld.Colliders(layerMask)) {
				Bounds bounds = collider.bounds;
				bounds.Expand(radius * 2f);
				float distance;
				if (!bounds.IntersectRay(ray, out distance) || distance < 0f || distance > maxDistance) continue;
				Vector3 point = ray.GetPoint(distance);
				hits.Add(new RaycastHit { point = point, distance = distance, normal = FaceNormal(bounds, point), collider = collider });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		/// <summary>The outward normal of the box's face nearest to a point on it.</summary>
		private static Vector3 FaceNormal(Bounds bounds, Vector3 point)
		{
			Vector3 local = point - bounds.center, extents = bounds.extents;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++) {
				float t = extents[i] > 0f ? Mathf.Abs(local[i]) / extents[i] : float.PositiveInfinity;
				if (t > best) { best = t; axis = i; }
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = local[axis] < 0f ? -1f : 1f;
			return normal;
		}

		private static int Fill(Collider[] results, System.Func<Collider, bool> test, int layerMask)
		{
			int count = 0;
			foreach (Collider collider in PhysicsWorld.Colliders(layerMask)) {
				if (count >= results.Length) break;
				if (test(collider)) results[count++] = collider;
			}
			return count;
		}
	}
}
