// Stand-in of the Unity engine: Renderer, the settings of how an object is drawn (nothing is drawn here).
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] _materials = new Material[0];

		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		/// <summary>Nothing is drawn here, so no camera ever sees it.</summary>
		public bool isVisible { get { return false; } }

		public Material sharedMaterial {
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = new[] { value }; }
		}
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = value ?? new Material[0]; } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

		/// <summary>World-space box around the mesh of the MeshFilter beside it, or an empty box at the object's position.</summary>
		public Bounds bounds {
			get {
				var filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null) {
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds local = mesh.bounds;
				Vector3 lo = local.min, hi = local.max;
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
