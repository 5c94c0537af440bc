using UnityEngine;

// The target marker where the selected trajectory hits.
public class Aim : MonoBehaviour {

	public static Aim I;

	public void PlayGun(bool isEnemy) {
	}

	public void PlayBlock() {
	}

	public void Hide() {
	}
}
