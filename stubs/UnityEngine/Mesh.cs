// Stand-in for the Unity engine (UnityEngine.Mesh): vertex data only (a new mesh is a 1x1 quad around its centre); nothing is drawn.
namespace UnityEngine {

	public class Mesh : Object {

		Vector3[] verts = {
			new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f),
			new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f)
		};
		Color[] cols = new Color[0];

		/// <summary>The mesh filter this mesh was cloned for (see MeshFilter.mesh); null for shared ones.</summary>
		internal Object owner;

		/// <summary>Arrays are copied in and out, as Unity does.</summary>
		public Vector3[] vertices {
			get { return (Vector3[])verts.Clone(); }
			set { verts = (Vector3[])value.Clone(); }
		}

		/// <summary>Empty until set.</summary>
		public Color[] colors {
			get { return (Color[])cols.Clone(); }
			set { cols = (Color[])value.Clone(); }
		}

		internal Mesh Copy() {
			Mesh m = new Mesh();
			m.verts = verts;
			m.cols = cols;
			m.name = name;
			return m;
		}
	}
}
