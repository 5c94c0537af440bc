using UnityEngine;

/// <summary>
/// A bobbing arrow pointing at a cell for the tutorial; the caller destroys it.
/// </summary>
public class Marker : MonoBehaviour {

	public static GameObject Create(int gx, int gy) {
		GameObject go = new GameObject("Marker", typeof(MeshFilter), typeof(MeshRenderer), typeof(Spritemap), typeof(Marker));
		go.transform.parent = BlockField.BF.transform;
		go.transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, BlockField.GetLayer(LAYER.AIM));
		return go;
	}

	// dx, dy are cells from the target (a block).
	public static GameObject Create(int dx, int dy, GameObject target) {
		Block b = target.GetComponent<Block>();
		return Create(b.GetGX() + dx, b.GetGY() + dy);
	}

	void Start() {
		Spritemap s = GetComponent<Spritemap>();
		s.atlasName = "MARKER";
		s.Play(s.AddAnim(new int[]{1,2,3,2}, 0.15f, true));
	}
}
