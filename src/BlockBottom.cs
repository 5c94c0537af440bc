/*
 * Places a decoration sprite under a block, choosing a random DECO atlas frame for the level's
 * deco type; woodland cells whose background is a float tile at or above caveTiles use cave
 * decoration instead. With animate set it grows from 0.7 to full height over a second, and the
 * global tint follows after 0.1 s.
 */
using UnityEngine;
using System;

public class BlockBottom : MonoBehaviour {

	public bool animate;

	public int gx, gy;
	public DECO_TYPE decoType;

	void Start () {

		Spritemap spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.DECO);
		
		transform.localPosition= new Vector3(0,-0.7516708f, BlockField.GetLayer(LAYER.BLOCKBOTTOM));
		
		DECO_TYPE type = BlockLevel.decoType;

		if(type == DECO_TYPE.WOODLAND && BlockLevel.GetBGCell(gx,gy).type==BLOCK_TYPE.FLOAT && BlockLevel.GetBGCell(gx,gy).tileID>=TerrainBlock.caveTiles) {	
			type = DECO_TYPE.CAVE;
		}

		// Frame = first DECO column + random row × 12 + 48; e.g. column 3 and row 2 give 3 + 24 +
		// 48 = 75.
		int frame = BlockDeco.DECO[(int)type,0]+	UnityEngine.Random.Range(0,BlockTop.COUNT)*BlockDeco.DECO_WIDTH + BlockDeco.DECO_WIDTH*4;
		spritemap.SetFrameNum(frame);

		if(animate) {
			transform.localScale = new Vector3(1f,0.7f,1f);
			iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", 1f, "delay", 0.01f, "easetype", "easeInOutQuad"));
		}

		GameManager.DelayCallback(0.1f, () => {
			gameObject.ApplyGlobalTint();
		});
	}
}
