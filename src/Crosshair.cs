using UnityEngine;

// The marker over the selected player gun.
public class Crosshair : MonoBehaviour {

	public static Crosshair I;

	public void Show() {
	}

	public void Hide() {
	}
}
