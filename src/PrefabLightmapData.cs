using System;
using UnityEngine;

/// <summary>
/// The baked lightmap placement of a prefab's renderers, to put back when the prefab is
/// instantiated. OffsetUV2 moves a mesh's second UV set into the renderer's lightmap area.
/// </summary>
public class PrefabLightmapData : MonoBehaviour
{
	/// <summary>
	/// Lightmap placement of one renderer: scale (x, y) and offset (z, w) of its area, and the
	/// vertex count of the mesh it was baked for (meshes of another size are left alone).
	/// </summary>
	[Serializable]
	public struct RendererInfo
	{
		public Vector4 lightmapScaleOffset;
		public int verifier;
	}

	public RendererInfo[] rendererInfo = new RendererInfo[0];

	/// <summary>
	/// Moves the mesh's second UVs into the lightmap area; false when the mesh does not match the
	/// verifier or has no second UVs.
	/// </summary>
	public static bool OffsetUV2(Mesh mesh, Vector4 scaleOffset, int verifier)
	{
		if (mesh == null || mesh.vertexCount != verifier)
		{
			return false;
		}
		Vector2[] uv2 = mesh.uv2;
		if (uv2 == null || uv2.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < uv2.Length; i++)
		{
			uv2[i] = new Vector2(uv2[i].x * scaleOffset.x + scaleOffset.z, uv2[i].y * scaleOffset.y + scaleOffset.w);
		}
		mesh.uv2 = uv2;
		return true;
	}
}
