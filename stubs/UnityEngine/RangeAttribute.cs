// Stand-in of the Unity engine: RangeAttribute, the editor's slider limits of a number field.
using System;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute {

		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}
}
