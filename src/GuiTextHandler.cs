using UnityEngine;

/// <summary>
/// Scales the GUIText's font from its size on a 1920x1080 screen to the given pixel rect, like
/// GUIResize scales its box.
/// </summary>
public class GuiTextHandler : MonoBehaviour {
	
	private static float native_height = 1080.0f;
	
	public int nativeFontSize = 48;
	
	public void RecalculateFontSize(Rect pixelRect) {
		guiText.fontSize = Mathf.RoundToInt(nativeFontSize * pixelRect.height / native_height);
	}
}
