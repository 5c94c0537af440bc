// Stand-in for the Unity engine (UnityEngine.Screen, Resolution): a 1920x1080 full screen until the game sets another size.
namespace UnityEngine {

	public struct Resolution {
		public int width;
		public int height;
	}

	public static class Screen {

		const int DesktopWidth = 1920;
		const int DesktopHeight = 1080;

		public static int width { get; private set; } = DesktopWidth;
		public static int height { get; private set; } = DesktopHeight;
		public static bool fullScreen { get; set; } = true;

		/// <summary>The desktop's resolution (it does not change with SetResolution).</summary>
		public static Resolution currentResolution {
			get {
				Resolution r = new Resolution();
				r.width = DesktopWidth;
				r.height = DesktopHeight;
				return r;
			}
		}

		/// <summary>Sets the size and mode and prints "Screen.SetResolution WxH fullscreen|windowed" to Engine.Out.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
			Engine.Out.WriteLine("Screen.SetResolution " + width + "x" + height + " " + (fullscreen ? "fullscreen" : "windowed"));
		}

		internal static void Reset() {
			width = DesktopWidth;
			height = DesktopHeight;
			fullScreen = true;
		}
	}
}
