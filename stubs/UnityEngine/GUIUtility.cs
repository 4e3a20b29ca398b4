// Stand-in of the Unity engine: GUIUtility; the system clipboard is kept in memory.
namespace UnityEngine
{
	public class GUIUtility
	{
		private static string _copyBuffer = string.Empty;

		public static string systemCopyBuffer {
			get { return _copyBuffer; }
			set { _copyBuffer = value ?? string.Empty; }
		}
	}
}
