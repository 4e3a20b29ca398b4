// Stand-in of the Unity engine: LayerMask and the project's layer names (the stand-in of its tag manager settings).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		/// <summary>Layer names by index: Unity's built-in layers, then the layers the game's scripts name.</summary>
		private static readonly string[] _layerNames = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Buildings", "Animals", "Vehicle", "MapVehicle", "Crops", "WaterBottom", "IgnoreCollisions",
			"IgnoringVehicles", "Obstacles", "UI3D", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		private int _mask;

		public int value { get { return _mask; } set { _mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask._mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { _mask = intVal }; }

		/// <summary>Index of the named layer, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(_layerNames, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < _layerNames.Length ? _layerNames[layer] : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames) {
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
