using UnityEngine;

// Smoke puffs over an object.
public class Smoke : MonoBehaviour {

	public static void Create(GameObject at, int count, float size) {
	}
}
