// Stand-in of the Unity engine: SerializeField, marks a private field as serialized (JsonUtility writes it).
using System;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}
}
