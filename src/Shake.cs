using UnityEngine;

// Shakes an object (the camera) by an amount that changes by decay each step until stopped.
public class Shake : MonoBehaviour {

	public static Shake Create(GameObject target, float amount, float decay, SHAKE_TYPE type) {
		return null;
	}

	public static Shake Create(GameObject target, SHAKE_TYPE type) {
		return null;
	}

	public void Stop() {
	}
}
