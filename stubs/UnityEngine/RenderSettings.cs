// Stand-in for the Unity engine (UnityEngine.RenderSettings): scene render settings; fog is not drawn, the values are only held.
namespace UnityEngine {

	public static class RenderSettings {

		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
	}
}
