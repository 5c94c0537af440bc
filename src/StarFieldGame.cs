/*
 * Holds the particle starfield, reachable through INSTANCE, and pauses it at start except on
 * DeepSpace maps outside the MAP state.
 */
using UnityEngine;

public class StarFieldGame : MonoBehaviour {

	public static StarFieldGame INSTANCE;

	public StarFieldGame() {}


	public void Pause() {
		ParticleSystem ps = GetComponent<ParticleSystem>();

		ps.Pause();
	}

	void Awake() {
		INSTANCE = this;
	}

	void Start () {
		if(GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace || GameManager.GM.state == GAME_STATE.MAP) {
			Pause();
		}
	}
}
