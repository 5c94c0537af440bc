/*
 * Adds decoration sprites to the free sides of a block and removes them once a side fills. Create
 * and Check inspect the cells to the left and right of the parent Block, and Start positions each
 * sprite on its side.
 */
using UnityEngine;

public class BlockTreeDeco : MonoBehaviour {
	public static int SPRITE_WIDTH = 4;
	public static int COUNT = 4;

	public bool animate = false;
	public int side = 1;

	public static void Create(Block parent) {
		int gx = parent.GetGX();
		int gy = parent.GetGY();
		Cell cell = BlockLevel.GetCell(gx - 1, gy);
		// A side is free when its cell is empty or is sticky tile 7. Each free side gets a
		// decoration with 90% chance, animated except in intro mode.
		if (cell.type == BLOCK_TYPE.NONE || (cell.type == BLOCK_TYPE.STICKY && cell.tileID == 7)) {
			if (Random.value > 0.1f) {
				GameObject decorator = (GameObject)Instantiate(Resources.Load("BlockTreeDeco"));
				decorator.transform.parent = parent.transform;
				BlockTreeDeco comp = decorator.GetComponent<BlockTreeDeco>();
				comp.side = -1;
				comp.animate = !GunUtils.I.introMode;
			}
		}
		cell = BlockLevel.GetCell(gx + 1, gy);
		if (cell.type == BLOCK_TYPE.NONE || (cell.type == BLOCK_TYPE.STICKY && cell.tileID == 7)) {
			if (Random.value > 0.1f) {
				GameObject decorator = (GameObject)Instantiate(Resources.Load("BlockTreeDeco"));
				decorator.transform.parent = parent.transform;
				BlockTreeDeco comp = decorator.GetComponent<BlockTreeDeco>();
				comp.side = 1;
				comp.animate = !GunUtils.I.introMode;
			}
		}
	}

	public static void Check(Block parent) {
		int gx = parent.GetGX();
		int gy = parent.GetGY();
		BlockTreeDeco[] comps = parent.GetComponentsInChildren<BlockTreeDeco>();
		foreach (BlockTreeDeco comp in comps) {
			Cell cell = BlockLevel.GetCell(gx + comp.side, gy);
			// Destroys a decoration once its side cell is no longer free.
			if (!(cell.type == BLOCK_TYPE.NONE || (cell.type == BLOCK_TYPE.STICKY && cell.tileID == 7))) {
				Destroy(comp.gameObject);
			}
		}
	}

	private void Start() {
		Spritemap sm = GetComponent<Spritemap>();
		sm.Initialize(ATLAS_ID.DECO_TREE);
		transform.localPosition = new Vector3(side, 0, BlockField.GetLayer(LAYER.TOP));

		int spriteNum = 1;
		int offset = 0;
		if (side == 1) {
			offset = COUNT;
		}

		// The left side uses sprite rows 0 to 3 and the right side rows 4 to 7. For example, right
		// with random 2 gives 1 + (2 + 4) * 4 = 25.
		spriteNum = spriteNum + ((UnityEngine.Random.Range(0, COUNT) + offset) * SPRITE_WIDTH);
		sm.SetFrameNum(spriteNum);

		if (animate) {
			// Grows from 70% to full height over one second.
			transform.localScale = new Vector3(1f, 0.7f, 1f);
			iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", 1f, "delay", 0.01f, "easetype", "easeInOutQuad"));
		}
	}
}
