using UnityEngine;

// Helpers on a GameObject and its children: theme tint, alpha, visibility and layer.
public static class GameObjectExtensions {

	// Tints the renderers towards the current theme's fog colour, as far as its density reaches.
	public static void ApplyGlobalTint(this GameObject go) {
		if (GameManager.GM == null) {
			return;
		}
		Theme theme = GameManager.GetCurrentTheme();
		if (theme == null) {
			return;
		}
		Color tint = Color.Lerp(Color.white, theme.fog, theme.fogDensity);
		tint.a = 1f;
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
			r.material.color = r.material.color * tint;
		}
	}

	public static void SetAlpha(this GameObject go, float alpha) {
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
			Color c = r.material.color;
			c.a = alpha;
			r.material.color = c;
		}
		foreach (GUIText t in go.GetComponentsInChildren<GUIText>()) {
			Color c = t.material.color;
			c.a = alpha;
			t.material.color = c;
		}
	}

	public static void SetVisibility(this GameObject go, bool visible) {
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
			r.enabled = visible;
		}
	}

	public static void SetLayerRecursively(this GameObject go, int layer) {
		go.layer = layer;
		foreach (Transform child in go.transform) {
			child.gameObject.SetLayerRecursively(layer);
		}
	}
}
