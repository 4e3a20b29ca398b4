using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources set on the scene rather than loaded by path: sprites (found by name before the pool
/// is asked), the material of vertex-lit path pieces and the sound roll-off curve.
/// </summary>
public class DynamicResources : MonoBehaviour
{
	private static DynamicResources _instance;

	[SerializeField]
	private Sprite[] _sprites = new Sprite[0];

	[SerializeField]
	private Material _vertLightPalette;

	[SerializeField]
	private AnimationCurve _soundRolloffCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);

	private Dictionary<string, Sprite> _spritesByName;

	public static DynamicResources instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<DynamicResources>();
				if (_instance == null)
				{
					_instance = new GameObject("DynamicResources").AddComponent<DynamicResources>();
				}
			}
			return _instance;
		}
	}

	public Material vertLightPalette
	{
		get { return _vertLightPalette; }
	}

	public AnimationCurve soundRolloffCurve
	{
		get { return _soundRolloffCurve; }
	}

	private Dictionary<string, Sprite> sprites
	{
		get
		{
			if (_spritesByName == null)
			{
				_spritesByName = new Dictionary<string, Sprite>();
				foreach (Sprite sprite in _sprites)
				{
					if (sprite != null)
					{
						_spritesByName[sprite.name] = sprite;
					}
				}
			}
			return _spritesByName;
		}
	}

	/// <summary>
	/// True when a sprite of the name is set on the scene.
	/// </summary>
	public bool Contains(string name)
	{
		return sprites.ContainsKey(name);
	}

	/// <summary>
	/// The sprite named after the last part of the path, or null.
	/// </summary>
	public Sprite GetSprite(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		Sprite sprite;
		return sprites.TryGetValue(name, out sprite) ? sprite : null;
	}
}
