using UnityEngine;
using System.Collections;

// The manual the board computer shows.
public class Manual : MonoBehaviour {

	public static float FINISH_TIME = 1.5f;

	// Fades out (about 1.5 s), then the object is destroyed.
	public void Finish() {
		StartCoroutine("FinishAni");
	}

	IEnumerator FinishAni() {
		float t = 0f;
		while (t < FINISH_TIME) {
			gameObject.SetAlpha(1f - t / FINISH_TIME);
			t += Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
}
