using UnityEngine;

// Keeps a speech bubble beside its speaker: the bubble's GUIText sits in viewport coordinates
// (0..1) just above the speaker's head.
public class GuiSpeechBubbleFollow : MonoBehaviour {

	// World units above the speaker's position.
	public float offsetY = 1.2f;
	// Keeps the bubble on screen when its speaker is out of view.
	public bool keepAlwaysWithinViewport;

	void LateUpdate() {
		UpdatePos();
	}

	public void UpdatePos() {
		GuiSpeechBubble bubble = GetComponent<GuiSpeechBubble>();
		Camera cam = Camera.main;
		if (bubble == null || bubble.speaker == null || cam == null || !bubble.isShowing) {
			return;
		}
		Vector3 p = cam.WorldToScreenPoint(bubble.speaker.transform.position + new Vector3(0, offsetY, 0));
		p.x /= cam.pixelWidth;
		p.y /= cam.pixelHeight;
		if (keepAlwaysWithinViewport) {
			p.x = Mathf.Clamp(p.x, 0.05f, 0.95f);
			p.y = Mathf.Clamp(p.y, 0.05f, 0.9f);
		}
		p.z = transform.position.z;
		transform.position = p;
	}
}
