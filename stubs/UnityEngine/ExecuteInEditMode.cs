// Stand-in of the Unity engine: ExecuteInEditMode, runs a script in the editor too (no editor here).
using System;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}
}
