// Stand-in of the Unity engine: Mesh, vertex and triangle data; normals and bounds are computed for real.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private Vector3[] _normals = new Vector3[0];
		private Vector4[] _tangents = new Vector4[0];
		private Vector2[] _uv = new Vector2[0];
		private Vector2[] _uv2 = new Vector2[0];
		private int[] _triangles = new int[0];

		public Mesh() { }

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone(); }
			set {
				_vertices = (Vector3[])(value ?? new Vector3[0]).Clone();
				RecalculateBounds();
			}
		}
		/// <summary>
		/// This stub does not check the array's length against vertexCount, unlike Unity, which
		/// logs an error when the normals array is a different size from the vertices array.
		/// </summary>
		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		public Vector4[] tangents { get { return (Vector4[])_tangents.Clone(); } set { _tangents = (Vector4[])(value ?? new Vector4[0]).Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])_uv2.Clone(); } set { _uv2 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
		/// <summary>
		/// This stub does not check indices against the vertex count or recalculate bounds, unlike
		/// Unity, which rejects out-of-range indices with an error and recalculates bounds when
		/// triangles are assigned.
		/// </summary>
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])(value ?? new int[0]).Clone(); } }
		public int vertexCount { get { return _vertices.Length; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_tangents = new Vector4[0];
			_uv = new Vector2[0];
			_uv2 = new Vector2[0];
			_triangles = new int[0];
			bounds = new Bounds();
		}

		/// <summary>Box around every vertex.</summary>
		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			var b = new Bounds(_vertices[0], Vector3.zero);
			foreach (var v in _vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Each vertex normal is the normalised sum of its triangles' face normals.</summary>
		public void RecalculateNormals()
		{
			var sums = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3) {
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
			_normals = sums;
		}
	}
}
