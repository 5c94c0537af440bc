using UnityEngine;

/// <summary>
/// The marker over the selected player gun (prefab "Crosshair"; GunUtils places it).
/// </summary>
public class Crosshair : MonoBehaviour {

	public static Crosshair I;

	void Awake() {
		I = this;
		GetComponent<Spritemap>().atlasName = "CROSSHAIR";
	}

	public void Show() {
		gameObject.SetVisibility(true);
	}

	public void Hide() {
		gameObject.SetVisibility(false);
	}
}
