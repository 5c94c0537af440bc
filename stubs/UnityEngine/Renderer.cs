// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer): nothing is drawn; enabled and the material are only held.
namespace UnityEngine {

	public class Renderer : Component {

		Material mat;

		public bool enabled = true;

		/// <summary>This renderer's own material: the shared one is copied on first read (a new white material when
		/// there is none), as Unity does, so a colour set here touches no other renderer.</summary>
		public Material material {
			get {
				if (ReferenceEquals(mat, null) || !ReferenceEquals(mat.owner, this)) {
					mat = ReferenceEquals(mat, null) ? new Material() : new Material(mat) { name = mat.name + " (Instance)" };
					mat.owner = this;
				}
				return mat;
			}
			set { mat = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}
}
