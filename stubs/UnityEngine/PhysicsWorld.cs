// Stand-in of the Unity engine: the physics world behind Physics (not part of Unity's API): the live colliders by world axis-aligned bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PhysicsWorld
	{
		private static readonly List<Collider> _colliders = new List<Collider>();

		internal static void Add(Collider collider)
		{
			_colliders.Add(collider);
		}

		internal static void Remove(Collider collider)
		{
			_colliders.Remove(collider);
		}

		/// <summary>Enabled colliders on active objects whose layer is in the mask.</summary>
		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider collider in _colliders) {
				if (!collider._destroyed && collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0) {
					live.Add(collider);
				}
			}
			return live;
		}

		internal static void Reset()
		{
			_colliders.Clear();
		}
	}
}
