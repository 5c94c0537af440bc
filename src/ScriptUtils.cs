using UnityEngine;

// Speech-bubble helpers for the level scripts.
public static class ScriptUtils {

	// Binds the bubble to its speaker and hides it.
	public static void InitBubble(GameObject bubble, GameObject speaker) {
		if (bubble == null) {
			return;
		}
		bubble.GetComponent<GuiSpeechBubble>().speaker = speaker;
		HideBubble(bubble);
		if (!GuiSpeechBubble.list.Contains(bubble)) {
			GuiSpeechBubble.list.Add(bubble);
		}
	}

	// Shows the next text of the bubble's speaker; tip, mode and confirmRequired stay as they are.
	public static void PrepareBubble(GameObject bubble, string text) {
		bubble.GetComponent<GuiSpeechBubble>().Show(text);
	}

	// Shows text from speaker, who keeps the bubble for the 2-argument form.
	public static void PrepareBubble(GameObject bubble, string text, GuiSpeechBubble.TipMode tip, GameObject speaker, GuiSpeechBubble.Mode mode = GuiSpeechBubble.Mode.WHITE, bool confirm = true) {
		GuiSpeechBubble b = bubble.GetComponent<GuiSpeechBubble>();
		b.tipMode = tip;
		b.speaker = speaker;
		b.mode = mode;
		b.confirmRequired = confirm;
		b.Show(text);
	}

	// True once the text is out and confirmed with Action, or has been read when no confirmation
	// is required; also when the bubble is hidden.
	public static bool BubbleFinished(GameObject bubble) {
		return bubble.GetComponent<GuiSpeechBubble>().IsFinished();
	}

	public static void HideBubble(GameObject bubble) {
		bubble.GetComponent<GuiSpeechBubble>().Hide();
	}

	// The bubble's own speech sound is left out once (the script plays its own).
	public static void LockBubbleSfx(GameObject bubble) {
		bubble.GetComponent<GuiSpeechBubble>().LockSfx();
	}
}
