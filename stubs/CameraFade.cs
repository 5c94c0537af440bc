// Stand-in for CameraFade (outside screen-fade script): one "CameraFade" scene object holds the overlay colour, fades its alpha over time and then calls back.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour {

	static CameraFade instance;

	/// <summary>The colour laid over the screen; alpha 0 shows the scene, 1 hides it.</summary>
	public Color overlayColor = new Color(0f, 0f, 0f, 0f);

	float fromAlpha;
	float toAlpha;
	float duration;
	float delay;
	float elapsed;
	bool running;
	Action onFinish;

	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration) {
		StartAlphaFade(newScreenOverlayColor, isFadeIn, fadeDuration, 0f, null);
	}

	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay) {
		StartAlphaFade(newScreenOverlayColor, isFadeIn, fadeDuration, fadeDelay, null);
	}

	/// <summary>Fade in: alpha 1 to 0; fade out: 0 to 1, over fadeDuration after fadeDelay (game time); then onFadeFinish
	/// once. Replaces a running fade. The object belongs to the scene: a load drops it and the next scene starts clear.</summary>
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish) {
		if (instance == null) {
			instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		}
		instance.Begin(newScreenOverlayColor, isFadeIn, fadeDuration, fadeDelay, onFadeFinish);
	}

	void Begin(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish) {
		fromAlpha = isFadeIn ? 1f : 0f;
		toAlpha = isFadeIn ? 0f : 1f;
		overlayColor = new Color(color.r, color.g, color.b, fromAlpha);
		duration = fadeDuration;
		delay = fadeDelay;
		elapsed = 0f;
		onFinish = onFadeFinish;
		running = true;
	}

	void Update() {
		if (!running) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		overlayColor.a = fromAlpha + (toAlpha - fromAlpha) * t;
		if (t >= 1f) {
			running = false;
			Action done = onFinish;
			onFinish = null;
			if (done != null) {
				done();
			}
		}
	}
}
