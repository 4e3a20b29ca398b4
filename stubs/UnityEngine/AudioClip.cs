// Stand-in of the Unity engine: AudioClip, a sound (blank here: nothing is played).
namespace UnityEngine {

	public sealed class AudioClip : Object {

		private AudioClip() {
		}

		/// <summary>Seconds; a blank clip lasts 0.</summary>
		public float length { get; private set; }

		/// <summary>A blank clip standing in for a sound file that is not there.</summary>
		internal static AudioClip Blank(string name) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}
}
