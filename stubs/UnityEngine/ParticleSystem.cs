// Stand-in of the Unity engine: ParticleSystem; no particle is simulated, its settings and play state are kept.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>A value that is a constant or a range between two constants.</summary>
		public struct MinMaxCurve
		{
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public float constant { get { return constantMax; } set { constantMin = value; constantMax = value; } }

			public MinMaxCurve(float constant) : this()
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		/// <summary>Main settings; a copy of the module still changes its system, as in Unity.</summary>
		public struct MainModule
		{
			private readonly ParticleSystem _system;
			internal MainModule(ParticleSystem system) { _system = system; }

			public bool playOnAwake { get { return _system._playOnAwake; } set { _system._playOnAwake = value; } }
			public bool loop { get { return _system._loop; } set { _system._loop = value; } }
			public float duration { get { return _system._duration; } set { _system._duration = value; } }
			public MinMaxCurve startLifetime { get { return _system._startLifetime; } set { _system._startLifetime = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem _system;
			internal EmissionModule(ParticleSystem system) { _system = system; }

			public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return _system._rate; } set { _system._rate = value; } }
			public MinMaxCurve rate { get { return _system._rate; } set { _system._rate = value; } }
		}

		public struct ShapeModule
		{
			private readonly ParticleSystem _system;
			internal ShapeModule(ParticleSystem system) { _system = system; }

			public float radius { get { return _system._shapeRadius; } set { _system._shapeRadius = value; } }
		}

		private bool _playOnAwake = true;
		private bool _loop = true;
		private float _duration = 5f;
		private MinMaxCurve _startLifetime = 5f;
		private bool _emissionEnabled = true;
		private MinMaxCurve _rate = 10f;
		private float _shapeRadius = 1f;
		private bool _playing;
		private float _playStart;
		private readonly System.Collections.Generic.List<float> _emittedUntil = new System.Collections.Generic.List<float>();

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		public float duration { get { return _duration; } }
		public float startLifetime { get { return _startLifetime.constantMax; } set { _startLifetime = value; } }
		public uint randomSeed { get; set; }

		/// <summary>From Play until Stop, or until a non-looping run and its last particles' lifetime are over.</summary>
		public bool isPlaying {
			get {
				if (!_playing) return false;
				return _loop || Time.time - _playStart < _duration + _startLifetime.constantMax;
			}
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (isPlaying) return;
			_playing = true;
			_playStart = Time.time;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren) { _playing = false; }

		/// <summary>Emits count particles at once; each lives startLifetime seconds (nothing is drawn).</summary>
		public void Emit(int count)
		{
			float until = Time.time + _startLifetime.constantMax;
			for (int i = 0; i < count; i++) _emittedUntil.Add(until);
		}

		/// <summary>Particles emitted with Emit that are still alive.</summary>
		public int particleCount {
			get {
				_emittedUntil.RemoveAll(t => t <= Time.time);
				return _emittedUntil.Count;
			}
		}

		/// <summary>Fast-forwards by t seconds and leaves the system paused.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			_playing = false;
		}
	}
}
