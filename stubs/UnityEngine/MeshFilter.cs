// Stand-in for the Unity engine (UnityEngine.MeshFilter): hands a mesh to the renderer; mesh clones the shared mesh on first use, as Unity.
namespace UnityEngine {

	public class MeshFilter : Component {

		Mesh meshData;

		/// <summary>This filter's own mesh: the shared one is copied on first read (a new quad when there is none),
		/// so clones of one prefab do not colour each other.</summary>
		public Mesh mesh {
			get {
				if (ReferenceEquals(meshData, null) || !ReferenceEquals(meshData.owner, this)) {
					meshData = ReferenceEquals(meshData, null) ? new Mesh() : meshData.Copy();
					meshData.owner = this;
				}
				return meshData;
			}
			set { meshData = value; }
		}
	}
}
