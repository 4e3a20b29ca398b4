using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the renderers of a map object's model, whose materials change together. RefreshMeshes
/// collects them again after the model changed.
/// </summary>
public class MaterialModifier
{
	private readonly Transform _root;
	private readonly List<Renderer> _renderers = new List<Renderer>();

	public MaterialModifier(Transform root)
	{
		_root = root;
		RefreshMeshes();
	}

	/// <summary>
	/// Collects the renderers under the root again.
	/// </summary>
	public void RefreshMeshes()
	{
		_renderers.Clear();
		_renderers.AddRange(_root.GetComponentsInChildren<Renderer>(true));
	}

}
