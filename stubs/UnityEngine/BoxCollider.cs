// Stand-in of the Unity engine: BoxCollider, a box-shaped collider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>World-space box around the transformed corners of the local box.</summary>
		public override Bounds bounds {
			get {
				Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
				var world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++) {
					world.Encapsulate(transform.TransformPoint(new Vector3(
						(i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return world;
			}
		}
	}
}
