// Stand-in for the Unity engine (UnityEngine.Matrix4x4): a 4x4 transform matrix value type (mRC = row R, column C).
namespace UnityEngine {

	public struct Matrix4x4 {

		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity {
			get {
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		/// <summary>Translation, rotation and scale: a point is scaled, then rotated, then moved.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			Vector3 ax = q * new Vector3(s.x, 0f, 0f);
			Vector3 ay = q * new Vector3(0f, s.y, 0f);
			Vector3 az = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = identity;
			m.m00 = ax.x; m.m10 = ax.y; m.m20 = ax.z;
			m.m01 = ay.x; m.m11 = ay.y; m.m21 = ay.z;
			m.m02 = az.x; m.m12 = az.y; m.m22 = az.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}
	}
}
