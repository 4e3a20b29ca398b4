// Stand-in of the VoxelBusters NativePlugins UI service: where an iPad-style popover (share sheet) points.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class UI
	{
		/// <summary>Screen point the next popover points at.</summary>
		public Vector2 popoverPoint { get; private set; }

		public void SetPopoverPointAtLastTouchPosition()
		{
			popoverPoint = Input.mousePosition;
		}
	}
}
