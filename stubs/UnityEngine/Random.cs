// Stand-in for the Unity engine (UnityEngine.Random): xorshift128 numbers from a fixed default seed, so runs repeat.
namespace UnityEngine {

	public static class Random {

		const int DefaultSeed = 12345;

		static int seedValue;
		static uint x, y, z, w;

		static Random() {
			Reset();
		}

		internal static void Reset() {
			seed = DefaultSeed;
		}

		/// <summary>Setting it restarts the sequence.</summary>
		public static int seed {
			get { return seedValue; }
			set {
				seedValue = value;
				x = (uint)value;
				y = x * 1812433253u + 1u;
				z = y * 1812433253u + 1u;
				w = z * 1812433253u + 1u;
			}
		}

		static uint Next() {
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			return w;
		}

		/// <summary>0..1, both ends included.</summary>
		public static float value {
			get { return (Next() & 0x7FFFFF) / 8388607f; }
		}

		/// <summary>min..max, both ends included.</summary>
		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		/// <summary>min..max-1 (max excluded); min when max == min.</summary>
		public static int Range(int min, int max) {
			if (max > min) {
				return min + (int)(Next() % (uint)(max - min));
			}
			if (max < min) {
				return min - (int)(Next() % (uint)(min - max));
			}
			return min;
		}

		/// <summary>A point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) {
						return p;
					}
				}
			}
		}
	}
}
