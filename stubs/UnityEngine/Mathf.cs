// Stand-in for the Unity engine (UnityEngine.Mathf): float maths helpers with Unity's semantics.
using System;

namespace UnityEngine {

	public static class Mathf {

		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Floor(float f) { return (float)Math.Floor(f); }
		/// <summary>Halves round to the even neighbour (System.Math.Round), as in Unity.</summary>
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max) {
			if (value < min) value = min;
			else if (value > max) value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max) {
			if (value < min) value = min;
			else if (value > max) value = max;
			return value;
		}

		public static float Clamp01(float value) {
			return Clamp(value, 0f, 1f);
		}

		/// <summary>t is clamped to 0..1.</summary>
		public static float Lerp(float from, float to, float t) {
			return from + (to - from) * Clamp01(t);
		}

		/// <summary>Hermite ease between from and to; t is clamped to 0..1.</summary>
		public static float SmoothStep(float from, float to, float t) {
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		/// <summary>Wraps t into 0..length.</summary>
		public static float Repeat(float t, float length) {
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		/// <summary>The shortest difference between two angles in degrees (-180..180).</summary>
		public static float DeltaAngle(float current, float target) {
			float d = Repeat(target - current, 360f);
			if (d > 180f) d -= 360f;
			return d;
		}
	}
}
