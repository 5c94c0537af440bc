using UnityEngine;

// The two-colour gradient behind GameScene, drawn on its own layer: a quad whose top vertices
// take the top colour and whose bottom vertices the bottom colour (MeshFilter beside it).
public class GradientBackground : MonoBehaviour {

	public static GradientBackground INSTANCE;

	public int gradientLayer;

	void Awake() {
		INSTANCE = this;
		gameObject.layer = gradientLayer;
	}

	void Start() {
		Theme theme = GameManager.GetCurrentTheme();
		updateColors(theme.color1, theme.color2);
	}

	public void updateColors(Color top, Color bottom) {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] verts = mesh.vertices;
		Color[] colors = new Color[verts.Length];
		for (int i = 0; i < verts.Length; i++) {
			colors[i] = verts[i].y > 0 ? top : bottom;
		}
		mesh.colors = colors;
	}
}
