/*
 * Draws a top decoration on the TOP layer, taking a random DECO atlas frame from the second DECO
 * column for the level's deco type, then tints it after 0.1 s.
 */
using UnityEngine;

public class BlockDeco : MonoBehaviour {

	public static int COUNT=8;
	public static int DECO_WIDTH=12;

	public static int[,] DECO = {{0,0},{3,4},{3,4},{1,2},{5,6},{5,6}};

	private void Start ()
	{
		transform.localPosition= new Vector3(0,0, BlockField.GetLayer(LAYER.TOP));

		// create 
		Spritemap spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.DECO);
		
		// The int Range excludes its upper bound, so rows 0 to 6 are used.
		int frame = DECO[(int)BlockLevel.decoType,1]+	UnityEngine.Random.Range(0,COUNT-1)*DECO_WIDTH;
		spritemap.SetFrameNum(frame);

		GameManager.DelayCallback(0.1f, () => {
			gameObject.ApplyGlobalTint();
		});
	}
}
