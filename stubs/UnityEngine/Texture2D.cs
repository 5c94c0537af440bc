// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D): image assets; no pixels are kept, only the size.
namespace UnityEngine {

	public class Texture : Object {

		protected int w;
		protected int h;
	}

	public class Texture2D : Texture {

		public Texture2D(int width, int height) {
			w = width;
			h = height;
		}
	}
}
