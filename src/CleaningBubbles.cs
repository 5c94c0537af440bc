using UnityEngine;

/// <summary>
/// The bubbles the cleaning robot leaves on a cell; they play once and destroy themselves.
/// </summary>
public class CleaningBubbles : MonoBehaviour {

	public static void Create(int gx, int gy) {
		GameObject go = new GameObject("CleaningBubbles", typeof(MeshFilter), typeof(MeshRenderer), typeof(Spritemap), typeof(CleaningBubbles));
		go.transform.parent = BlockField.BF.transform;
		go.transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, BlockField.GetLayer(LAYER.GUNBG));
	}

	void Start() {
		Spritemap s = GetComponent<Spritemap>();
		s.atlasName = "CLEANING_BUBBLES";
		s.callback = () => { Destroy(gameObject); };
		s.Play(s.AddAnim(new int[]{1,2,3,4,5,6}, 0.25f, false));
	}
}
