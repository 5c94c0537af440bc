using UnityEngine;

/// <summary>
/// Shakes an object (the camera) by a random offset of up to amount each frame; amount changes by
/// decay each frame, and the shake ends when it reaches 0 or on Stop. Only its own offset is taken
/// back each frame, so the object may be moved meanwhile.
/// </summary>
public class Shake : MonoBehaviour {

	public float amount;
	public float decay;

	Vector3 offset = Vector3.zero;

	public static Shake Create(GameObject target, float amount, float decay, SHAKE_TYPE type) {
		Shake s = target.AddComponent<Shake>();
		s.amount = amount;
		s.decay = decay;
		return s;
	}

	/// <summary>
	/// The short shake of an explosion.
	/// </summary>
	public static Shake Create(GameObject target, SHAKE_TYPE type) {
		return Create(target, 0.2f, -0.01f, type);
	}

	void LateUpdate() {
		transform.position -= offset;
		amount += decay;
		if (amount <= 0) {
			Stop();
			return;
		}
		// TWO_D shakes in x and y only.
		offset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
		transform.position += offset;
	}

	public void Stop() {
		if (enabled) {
			transform.position -= offset;
			offset = Vector3.zero;
			enabled = false;
			Destroy(this);
		}
	}
}
