// Stand-in of the Unity engine: AudioSource; no sound comes out, but a clip "plays" for its length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private readonly Dictionary<AudioSourceCurveType, AnimationCurve> _curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
		private bool _playing;
		private float _playStart;
		private float _oneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public int priority { get; set; } = 128;

		/// <summary>True from Play until the clip's length has passed (at this pitch), for ever when looping, or until Stop.</summary>
		public bool isPlaying {
			get {
				if (Time.time < _oneShotEnd) return true;
				if (!_playing || clip == null) return false;
				if (loop) return true;
				return Time.time - _playStart < ClipDuration(clip);
			}
		}

		/// <summary>Seconds since Play, wrapped by the clip's length.</summary>
		public float time {
			get {
				if (!_playing || clip == null || clip.length <= 0f) return 0f;
				float elapsed = (Time.time - _playStart) * Mathf.Abs(pitch);
				return loop ? elapsed % clip.length : Mathf.Min(elapsed, clip.length);
			}
		}

		private float ClipDuration(AudioClip audioClip)
		{
			float p = Mathf.Abs(pitch);
			return p > 0f ? audioClip.length / p : float.PositiveInfinity;
		}

		public void Play()
		{
			if (clip == null) return;
			_playing = true;
			_playStart = Time.time;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>Plays a clip over what is playing, without changing clip.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			_oneShotEnd = Mathf.Max(_oneShotEnd, Time.time + ClipDuration(clip));
		}

		public void Stop()
		{
			_playing = false;
			_oneShotEnd = float.NegativeInfinity;
		}

		public void Pause() { _playing = false; }

		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { _curves[type] = curve; }

		public AnimationCurve GetCustomCurve(AudioSourceCurveType type)
		{
			AnimationCurve curve;
			return _curves.TryGetValue(type, out curve) ? curve : null;
		}
	}
}
