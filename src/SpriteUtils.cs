using UnityEngine;
using System.Globalization;

// Colour helpers for sprites.
public static class SpriteUtils {

	// "rrggbb" -> colour with the given alpha.
	public static Color HexToColor(string hex, float alpha) {
		int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color(r / 255f, g / 255f, b / 255f, alpha);
	}
}
