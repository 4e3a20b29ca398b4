using UnityEngine;

/// <summary>
/// A fence piece. Its mesh is picked from the links to neighbouring fences: bit 0 left, bit 1 top,
/// bit 2 right, bit 3 bottom, so the 16 variants cover every combination.
/// </summary>
public class FenceDecoration : BasePathDecoration
{
	protected override int GetVariant()
	{
		int variant = 0;
		if (left != null) variant |= 1;
		if (top != null) variant |= 2;
		if (right != null) variant |= 4;
		if (bottom != null) variant |= 8;
		return variant;
	}

	/// <summary>
	/// Prefabs with fewer meshes fall back to the last one.
	/// </summary>
	protected override void ApplyVariant(int variant)
	{
		_currentVariant = variant;
		if (_variants != null && _variants.Length > 0 && _meshFilter != null)
		{
			_meshFilter.sharedMesh = _variants[Mathf.Min(variant, _variants.Length - 1)];
		}
	}

	protected override bool MatchesType(Object other)
	{
		return other is FenceDecoration;
	}
}
