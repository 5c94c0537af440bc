using UnityEngine;

/// <summary>
/// The FPS readout on GUIFPS: every half second of frame time, the frames per second measured
/// over it. Frame times are taken without the time scale; paused frames are not counted.
/// </summary>
public class FPSCounter : MonoBehaviour {
	
	const float INTERVAL = 0.5f;
	
	float elapsed;
	int frames;
	
	void Update() {
		if (Time.timeScale <= 0f) {
			return;
		}
		elapsed += Time.deltaTime / Time.timeScale;
		frames++;
		if (elapsed >= INTERVAL) {
			guiText.text = Mathf.RoundToInt(frames / elapsed) + " FPS";
			elapsed = 0f;
			frames = 0;
		}
	}
}
