// Stand-in for the Unity engine (UnityEngine.GUI): immediate-mode GUI; nothing is drawn, the matrix is only held.
namespace UnityEngine {

	public static class GUI {

		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void Box(Rect position, string text) {
		}
	}
}
