using UnityEngine;

// An arrow pointing at a cell for the tutorial; the caller destroys it.
public class Marker : MonoBehaviour {

	public static GameObject Create(int gx, int gy) {
		return null;
	}

	// dx, dy are cells from the target.
	public static GameObject Create(int dx, int dy, GameObject target) {
		return null;
	}
}
