// Stand-in of the Unity engine: QualitySettings; values are kept (no frames are presented here).
namespace UnityEngine
{
	public static class QualitySettings
	{
		/// <summary>Vertical blanks to wait per frame: 0 off, 1 every blank, 2 every second one.</summary>
		public static int vSyncCount { get; set; } = 1;
	}
}
