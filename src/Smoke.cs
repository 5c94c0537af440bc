/*
 * Create spawns count puffs near at. In Start, each puff plays SMOKE frames 1 to 4 once and
 * destroys itself from the animation's callback, while iTween lifts it one unit over 0.8 seconds.
 */
using UnityEngine;

/// <summary>
/// Smoke puffs rising over an object; each plays once and destroys itself.
/// </summary>
public class Smoke : MonoBehaviour {

	public static void Create(GameObject at, int count, float size) {
		for (int i = 0; i < count; i++) {
			GameObject go = new GameObject("Smoke", typeof(MeshFilter), typeof(MeshRenderer), typeof(Spritemap), typeof(Smoke));
			// The puff is offset 0.5 right, 0.5 down and -0.2 in z, with x and y each jittered by
			// up to 0.4.
			go.transform.position = at.transform.position + new Vector3(0.5f + Random.Range(-0.4f, 0.4f), -0.5f + Random.Range(-0.4f, 0.4f), -0.2f);
			go.transform.localScale = new Vector3(size, size, 1);
		}
	}

	void Start() {
		Spritemap s = GetComponent<Spritemap>();
		s.atlasName = "SMOKE";
		s.callback = () => { Destroy(gameObject); };
		s.Play(s.AddAnim(new int[]{1,2,3,4}, 0.2f, false));
		iTween.MoveBy(gameObject, iTween.Hash("y", 1f, "time", 0.8f, "easetype", "easeOutQuad"));
	}
}
