// Stand-in for the Unity engine (UnityEngine.Mesh): vertex data only (a new mesh is a 1x1 quad around its centre); nothing is drawn.
namespace UnityEngine {

	public class Mesh : Object {

		Vector3[] verts = {
			new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f),
			new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f)
		};
		Vector2[] uvs = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		int[] tris = { 0, 2, 1, 2, 3, 1 };
		Color[] cols = new Color[0];

		/// <summary>The mesh filter this mesh was cloned for (see MeshFilter.mesh); null for shared ones.</summary>
		internal Object owner;

		/// <summary>Arrays are copied in and out, as Unity does.</summary>
		public Vector3[] vertices {
			get { return (Vector3[])verts.Clone(); }
			set { verts = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])uvs.Clone(); }
			set { uvs = (Vector2[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])tris.Clone(); }
			set { tris = (int[])value.Clone(); }
		}

		/// <summary>Empty until set.</summary>
		public Color[] colors {
			get { return (Color[])cols.Clone(); }
			set { cols = (Color[])value.Clone(); }
		}

		public int vertexCount { get { return verts.Length; } }

		public void Clear() {
			verts = new Vector3[0];
			uvs = new Vector2[0];
			tris = new int[0];
			cols = new Color[0];
		}

		public void RecalculateBounds() {
		}

		public void RecalculateNormals() {
		}

		internal Mesh Copy() {
			Mesh m = new Mesh();
			m.verts = verts;
			m.uvs = uvs;
			m.tris = tris;
			m.cols = cols;
			m.name = name;
			return m;
		}
	}
}
