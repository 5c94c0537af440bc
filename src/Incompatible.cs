using UnityEngine;

// Marks the sign over a gun that cannot take an upgrade (prefab "Incompatible"; Gun.StopIncompatibleUpgrade finds it).
public class Incompatible : MonoBehaviour {

	void Awake() {
		GetComponent<Spritemap>().atlasName = "INCOMPATIBLE";
	}
}
