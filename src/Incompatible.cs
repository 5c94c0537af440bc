using UnityEngine;

// Marks the sign over a gun that cannot take an upgrade.
public class Incompatible : MonoBehaviour {
}
