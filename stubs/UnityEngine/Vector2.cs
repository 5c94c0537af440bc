// Stand-in for the Unity engine (UnityEngine.Vector2): a 2D vector value type with Unity's operators and statics.
using System;
using System.Globalization;

namespace UnityEngine {

	public struct Vector2 {

		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public static float Distance(Vector2 a, Vector2 b) {
			return (a - b).magnitude;
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		/// <summary>Approximate, as Unity: equal when the squared distance is below 1e-5 squared.</summary>
		public static bool operator ==(Vector2 a, Vector2 b) {
			return (a - b).sqrMagnitude < 9.99999944E-11f;
		}

		public static bool operator !=(Vector2 a, Vector2 b) {
			return !(a == b);
		}

		/// <summary>Drops z.</summary>
		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		/// <summary>z becomes 0.</summary>
		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0f);
		}

		public override bool Equals(object other) {
			if (!(other is Vector2)) {
				return false;
			}
			Vector2 v = (Vector2)other;
			return x.Equals(v.x) && y.Equals(v.y);
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}
}
