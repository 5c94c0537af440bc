using UnityEngine;

// The bubbles the cleaning robot leaves on a cell.
public class CleaningBubbles : MonoBehaviour {

	public static void Create(int gx, int gy) {
	}
}
