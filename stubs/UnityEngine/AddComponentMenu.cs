// Stand-in of the Unity engine: AddComponentMenu, the editor menu entry of a component (no editor here).
using System;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {

		public AddComponentMenu(string menuName) {
			componentMenu = menuName;
		}

		public string componentMenu { get; private set; }
	}
}
