using UnityEngine;
using System.Collections.Generic;

// A speech bubble of the level scripts (scene objects SpeechBubble1..4): its text shows in the
// GUIText beside it, at once; the speaker talks while it is read.
public class GuiSpeechBubble : MonoBehaviour {

	public enum Mode {
		WHITE,
		WHITE_THINK,
		BLUE,
		BLUE_THINK,
		PINK
	}

	// Where the bubble's tip points.
	public enum TipMode {
		LEFT,
		CENTER,
		RIGHT
	}

	// Every bubble bound by ScriptUtils.InitBubble in this level.
	public static List<GameObject> list = new List<GameObject>();

	// Seconds a bubble that needs no confirmation stays before it counts as finished: a base time
	// and a time per letter.
	public static float READ_TIME = 1.5f;
	public static float READ_TIME_PER_CHAR = 0.04f;

	// The player must confirm the bubble before it counts as finished.
	public bool confirmRequired = true;
	public GameObject speaker;
	public TipMode tipMode = TipMode.LEFT;
	public Mode mode = Mode.WHITE;
	public bool isShowing;
	bool isFinished;

	bool sfxPending;
	bool sfxLocked;
	int shownFrame;
	float shownTime;

	public void Show(string text) {
		guiText.text = text;
		guiText.enabled = true;
		guiText.anchor = tipMode == TipMode.LEFT ? TextAnchor.LowerLeft : tipMode == TipMode.RIGHT ? TextAnchor.LowerRight : TextAnchor.LowerCenter;
		guiText.color = mode == Mode.BLUE || mode == Mode.BLUE_THINK ? new Color(0.6f, 0.85f, 1f) : mode == Mode.PINK ? new Color(1f, 0.6f, 0.85f) : Color.white;
		isShowing = true;
		isFinished = false;
		shownFrame = Time.frameCount;
		shownTime = Time.time;
		sfxPending = true;
		print("bubble " + name + ": " + text);
		GuiSpeechBubbleFollow follow = GetComponent<GuiSpeechBubbleFollow>();
		if (follow != null) {
			follow.UpdatePos();
		}
	}

	public void Hide() {
		guiText.text = "";
		guiText.enabled = false;
		isShowing = false;
		sfxPending = false;
	}

	// The next text's sound (or the pending one) is not played.
	public void LockSfx() {
		sfxLocked = true;
	}

	public bool IsFinished() {
		return !isShowing || isFinished;
	}

	void Update() {
		if (!isShowing) {
			return;
		}
		if (sfxPending) {
			sfxPending = false;
			if (sfxLocked) {
				sfxLocked = false;
			}
			else if (speaker != null && speaker.activeInHierarchy) {
				// The speaker's own speech sound and mouth (Gunchar, BoardComputer, CleanBot, Gundian),
				// about one blip a word.
				speaker.SendMessage("StartSpeaking", Mathf.Clamp(guiText.text.Length / 5, 2, 20), SendMessageOptions.DontRequireReceiver);
			}
		}
		if (confirmRequired) {
			// The press that showed the bubble does not confirm it.
			if (Time.frameCount != shownFrame && ActionPressed()) {
				isFinished = true;
			}
		}
		else if (Time.time - shownTime >= READ_TIME + guiText.text.Length * READ_TIME_PER_CHAR) {
			isFinished = true;
		}
	}

	static bool ActionPressed() {
		if (GameManager.GM != null && GameManager.GM.Pause) {
			return false;
		}
		if (InputManager.I != null) {
			return InputManager.I.GetInputDown(INPUT.Action);
		}
		return Input.GetButtonDown("Action");
	}
}
