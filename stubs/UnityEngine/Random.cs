// Stand-in of the Unity engine: Random, the engine's shared pseudo-random generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly object _lock = new object();
		private static System.Random _random = new System.Random();

		public static void InitState(int seed)
		{
			lock (_lock) _random = new System.Random(seed);
		}

		/// <summary>Float in [minInclusive, maxInclusive].</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		/// <summary>Int in [minInclusive, maxExclusive); returns min when max is not greater, and swaps when reversed like Unity.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			lock (_lock) {
				if (maxExclusive > minInclusive) return _random.Next(minInclusive, maxExclusive);
				return maxExclusive + 1 + _random.Next(0, minInclusive - maxExclusive);
			}
		}

		/// <summary>Float in [0, 1] inclusive.</summary>
		public static float value {
			get {
				lock (_lock) return (float)(_random.Next(0, 0x1000001) / (double)0x1000000);
			}
		}

		/// <summary>Uniform random point inside the circle of radius 1.</summary>
		public static Vector2 insideUnitCircle {
			get {
				double angle = value * Math.PI * 2;
				float radius = (float)Math.Sqrt(value);
				return new Vector2((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius);
			}
		}
	}
}
