/*
 * Sets up the title scene. It fades in from black, keeps the starfield only for night or
 * deep-space themes, and starts the wind sound and fades it up. The f key switches between a
 * 960x600 window and full screen at the desktop resolution.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		CameraFade.StartAlphaFade(Color.black, true, 3f, 0);
	}
	
	void Start () {
		if (GameManager.GetCurrentMapInfo().themeID != THEME_ID.Night && GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace) {
			// Removes the starfield object by name when the current map's theme is neither night
			// nor deep space.
			Destroy (GameObject.Find("Starfield"));
		}
		SoundManager.SM.PlaySound(SOUND_ID.Wind, 0f, false);
		SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), SOUND_ID.Wind_vol, 2);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("f")) {
			if (Screen.fullScreen) {
				Screen.SetResolution (960, 600, false);
			} else {
				Screen.SetResolution (Screen.currentResolution.width, Screen.currentResolution.height, true);
			}
		}
	}
}
