// Stand-in of the Unity engine: HideInInspector, hides a field in the editor (no editor here).
using System;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}
}
