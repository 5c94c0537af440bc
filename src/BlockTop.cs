/*
 * Sets up the sprite for decoration on a block: either a grass piece, or a top decoration that the
 * grass piece spawns as a child. Both branches take the level's deco type and, for woodland,
 * switch it by the background cell and the night theme. Tinting runs 0.1 seconds later unless
 * night-woodland grass has set skipTinting.
 */
using UnityEngine;
using System;

public class BlockTop : MonoBehaviour {
	public static int COUNT = 4;
	static int DECO_COUNT = 8;
	static int SPRITE_WIDTH = 12;
	static int lastDeco = 0;

	public int gx;
	public int gy;
	public bool isTopDeco;
	public bool isBottomDeco;
	public bool isSpecialDeco;
	public bool animate;

	private int ANI_ID;

	private int[] offsets = {
		0,
		1,
		4,
		7,
		8,
		9,
		10
	};

	private bool skipTinting;

	private void Start () {
		Spritemap sm = GetComponent<Spritemap>();

		if (isTopDeco) {
			sm.Initialize(ATLAS_ID.TOPDECO);

			// The top decoration reads its grid coordinates from the Block two levels up its
			// hierarchy.
			int gx = transform.parent.transform.parent.GetComponent<Block>().GetGX();
			int gy = transform.parent.transform.parent.GetComponent<Block>().GetGY();
			int tileID = BlockLevel.grid[gx, gy + 1].tileID;

			// The wrap is checked before the increment, so variant stays within 0..DECO_COUNT-1.
			if (lastDeco == DECO_COUNT) {
				lastDeco = 0;
			}
			// lastDeco is static, so successive top decorations on all blocks cycle through the
			// variants in order.
			int variant = lastDeco++;
			DECO_TYPE deco = BlockLevel.decoType;
			if (deco == DECO_TYPE.WOODLAND) {
				if (BlockLevel.GetBGCell(gx, gy).type == BLOCK_TYPE.FLOAT && BlockLevel.GetBGCell(gx, gy).tileID >= TerrainBlock.caveTiles) {
					deco = DECO_TYPE.CAVE;
				}
				if (GameManager.GetCurrentMapInfo().themeID == THEME_ID.Night) {
					deco = DECO_TYPE.DARKFOREST;
				}
			}

			transform.localPosition = new Vector3(0, 1, BlockField.GetLayer(LAYER.BLOCKBOTTOM));
			// Each variant row is SPRITE_WIDTH frames wide, and the deco type selects a column
			// through offsets. For example, variant 2 with offset 4 gives frame 2*12+4 = 28.
			int spriteNum = variant * SPRITE_WIDTH + (offsets[(int)deco] - 1) + 1;
			sm.SetFrameNum(spriteNum);

			if (deco == DECO_TYPE.WOODLAND || deco == DECO_TYPE.JUNGLE) {
				// Woodland and jungle tops loop frames n, n+1, n+2, n+1 at half a second each.
				ANI_ID = sm.AddAnim(new int[] { spriteNum, spriteNum + 1, spriteNum + 2,spriteNum + 1 }, 0.5f, true);
				sm.Play(ANI_ID);
			}

			Vector3 p = transform.localPosition;
			p.y -= 0.5f;
		}
		else {

			if (BlockDeco.DECO[(int)BlockLevel.decoType, 0] == 0) { //deco type none
				gameObject.SetVisibility(false);
			}

			sm.Initialize(ATLAS_ID.DECO);

			int tileID = BlockLevel.grid[gx, gy + 1].tileID;

			transform.localPosition = new Vector3(0, 0, BlockField.GetLayer(LAYER.GRASS));

			DECO_TYPE deco = BlockLevel.decoType;
			if (deco == DECO_TYPE.WOODLAND) {
				if (BlockLevel.GetBGCell(gx, gy).type == BLOCK_TYPE.FLOAT && BlockLevel.GetBGCell(gx, gy).tileID >= TerrainBlock.caveTiles) {
					deco = DECO_TYPE.CAVE;
				}
				if (GameManager.GetCurrentMapInfo().themeID == THEME_ID.Night) {
					deco = DECO_TYPE.CAVE;
					skipTinting = true;
				}
			}

			// Random.Range with ints excludes COUNT - 1, so only rows 0 to COUNT - 2 of the deco
			// column are chosen.
			int spriteNum = BlockDeco.DECO[(int)deco, 0] + UnityEngine.Random.Range(0, COUNT - 1) * BlockDeco.DECO_WIDTH;
			sm.SetFrameNum(spriteNum);

			// A top decoration is spawned unless the cell at gy + 1 has tileID 9. Special
			// decorations always get one.
			if (tileID != 9 || isSpecialDeco) {
				GameObject child = (GameObject)Instantiate(Resources.Load("BlockTop"));
				child.transform.parent = transform;
				child.GetComponent<BlockTop>().isTopDeco= true;
				child.GetComponent<BlockTop>().isSpecialDeco = isSpecialDeco;
			}

			if (animate) {
				// Grows from zero height to full height over one second, after a 0.2-second delay.
				transform.localScale = new Vector3(1f, 0, 1f);
				iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", 1f, "delay", 0.2f, "easetype", "easeInOutQuad"));
			}
		}

		if (!skipTinting) {
			GameManager.DelayCallback(0.1f, delegate () {
				gameObject.ApplyGlobalTint();
			});
		}
	}
}
