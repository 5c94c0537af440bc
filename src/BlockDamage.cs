/*
 * Initialize selects the damage atlas, sets local z 0.0001 and shows a frame; SetFrame later swaps
 * only the frame.
 */
using UnityEngine;

public class BlockDamage : MonoBehaviour {

	public BlockDamage() {

	}

	public void SetFrame(int frame) {
		Spritemap spritemap = GetComponent<Spritemap>();
		spritemap.SetFrameNum(frame);
	}

	public void Initialize(int frame) {
		
		transform.localPosition= new Vector3(0, 0, 0.0001f);

		Spritemap spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.DAMAGE);
		spritemap.SetFrameNum(frame);
	}

}
