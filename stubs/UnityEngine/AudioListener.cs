// Stand-in of the Unity engine: AudioListener, the ears of the scene; its master volume is kept.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		private static float _volume = 1f;

		/// <summary>Master volume, 0 to 1.</summary>
		public static float volume { get { return _volume; } set { _volume = value; } }

		public static bool pause { get; set; }
	}
}
