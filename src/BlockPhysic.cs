/*
 * Settles the block grid by finding blocks with no support and dropping them one row per call.
 * RequestPillowing sets a flag that the caller polls through Check. Check runs CalcTmpPillowed,
 * which uses the recursive IsPillowed to mark each cell YES, NO or UNKNOWN. It then runs
 * MoveUnpillowedBlocksDown, and clears the flag once a pass finds no unsupported block. The tmp
 * fields on each cell are scratch state, rebuilt on every pass, and row 0 is never scanned.
 */
using UnityEngine;

public class BlockPhysic : MonoBehaviour {
	public int unpillowedBlocks;
	public bool reqPillowing;

	public void RequestPillowing() {
 		reqPillowing = true;
	}

	public bool IsPillowing() {
		return reqPillowing;
	}

	public BlockPhysic() {
	}

	private Cell GetCell(int gx, int gy) {
		// gx and gy are relative to the field, so the field's grid origin is added before indexing
		// the level grid.
		return BlockLevel.grid[gx + BlockField.GetGridX(), gy + BlockField.GetGridY()];
	}

	public bool Check() {
		if (reqPillowing) {
			CalcTmpPillowed();
			MoveUnpillowedBlocksDown();
			if (unpillowedBlocks == 0) {
				reqPillowing = false;
			}
		}
		// A true result means the caller should call Check again, because blocks drop only one row
		// per call.
		return reqPillowing;
	}

	public void CalcTmpPillowed() {
		unpillowedBlocks = 0;
		int unknownCount = 0;
		int lastUnknownCount = BlockField.GRID_WIDTH * BlockField.GRID_HEIGHT;
		for (int i = 1; i < BlockField.GRID_HEIGHT; i++) {
			for (int j = 0; j < BlockField.GRID_WIDTH; j++) {
				Cell cell = GetCell(j, i);
				cell.tmpPillowed = PILLOWED.UNKNOWN;
				cell.tmpPending = true;
				cell.tmpVisited = false;
			}
		}
		for (int k = 1; k < BlockField.GRID_HEIGHT; k++) {
			for (int l = 0; l < BlockField.GRID_WIDTH; l++) {
				Cell cell = GetCell(l, k);
				cell.tmpPillowed = IsPillowed(l, k);
				if (cell.tmpPillowed == PILLOWED.UNKNOWN) {
					unknownCount++;
				}
			}
		}
		// Cells caught in a dependency cycle come back UNKNOWN. They are reset and evaluated again
		// for as long as each pass resolves more of them. When the count stops falling, the
		// remaining cells count as unsupported.
		while (unknownCount < lastUnknownCount) {
			lastUnknownCount = unknownCount;
			unknownCount = 0;
			for (int m = 1; m < BlockField.GRID_HEIGHT; m++) {
				for (int n = 0; n < BlockField.GRID_WIDTH; n++) {
					Cell cell = GetCell(n, m);
					if (cell.tmpPillowed == PILLOWED.UNKNOWN) {
						cell.tmpPending = true;
						cell.tmpVisited = false;
					}
				}
			}
			for (int i = 1; i < BlockField.GRID_HEIGHT; i++) {
				for (int j = 0; j < BlockField.GRID_WIDTH; j++) {
					Cell cell = GetCell(j, i);
					cell.tmpPillowed = IsPillowed(j, i);
					if (cell.tmpPillowed == PILLOWED.UNKNOWN) {
						unknownCount++;
					}
				}
			}
		}
		if (unknownCount > 0) {
			for (int i = 1; i < BlockField.GRID_HEIGHT; i++) {
				for (int j = 0; j < BlockField.GRID_WIDTH; j++) {
					Cell cell = GetCell(j, i);
					if (cell.tmpPillowed == PILLOWED.UNKNOWN) {
						cell.tmpPillowed = PILLOWED.NO;
						unpillowedBlocks++;
					}
				}
			}
		}
	}

	public void MoveUnpillowedBlocksDown() {
		bool canFall = true;
		// If any unsupported block rests directly on a supported solid block, nothing moves on
		// this call.
		for (int i = 1; i < BlockField.GRID_HEIGHT && canFall; i++) {
			for (int j = 0; j < BlockField.GRID_WIDTH && canFall; j++) {
				Cell cell = GetCell(j, i);
				if (cell.type != BLOCK_TYPE.NONE && cell.tmpPillowed == PILLOWED.NO) {
					Cell below = GetCell(j, i - 1);
					if (below.tmpPillowed == PILLOWED.YES && BlockField.CheckIdx((int) below.type, Block.BLOCK_TYPE_COL_COUNT) && below.type != BLOCK_TYPE.ITEM && below.type != BLOCK_TYPE.LIQUID && below.type != BLOCK_TYPE.TRANSIENT) {
						canFall = false;
					}
				}
			}
		}
		if (canFall) {
			// Rows are scanned upward, so the row below is already vacated when a block is copied
			// into it.
			for (int k = 1; k < BlockField.GRID_HEIGHT && canFall; k++) {
				for (int l = 0; l < BlockField.GRID_WIDTH && canFall; l++) {
					Cell cell = GetCell(l, k);
					if (cell.type != BLOCK_TYPE.NONE && cell.tmpPillowed == PILLOWED.NO) {
						if (k > 0) {
							Cell below = GetCell(l, k - 1);
							below.CopyFrom(cell);
							if (below.block) {
								// A block moved into row 0 leaves the grid: its object is
								// destroyed and the cell is cleared.
								if (k == 1) {
									if (below.block) {
										GameObject.Destroy(below.block);
									}
									below.Clear();
								}
								else {
									below.block.GetComponent<Block>().MoveDown(1);
								}
							}
						}
						cell.Clear();
					}
				}
			}
		}
	}

	public bool IsSameBlockType(int gx, int gy, Cell source) {
		if (BlockField.CheckIdx(gx, BlockField.GRID_WIDTH) && BlockField.CheckIdx(gy, BlockField.GRID_HEIGHT)) {
			Cell cell = GetCell(gx, gy);
			// A neighbor joins the source block only if it is non-empty and shares the source's
			// tileID, or if the source is sticky. Slippy, item, liquid and transient sources join
			// nothing.
			return cell.type != BLOCK_TYPE.NONE && (cell.tileID == source.tileID || source.type == BLOCK_TYPE.STICKY) && source.type != BLOCK_TYPE.SLIPPY && source.type != BLOCK_TYPE.ITEM && source.type != BLOCK_TYPE.LIQUID && source.type != BLOCK_TYPE.TRANSIENT;
		}
		return false;
	}

	public PILLOWED IsPillowed(int gx, int gy) {
		if (BlockField.CheckIdx(gx, BlockField.GRID_WIDTH) && BlockField.CheckIdx(gy, BlockField.GRID_HEIGHT)) {
			Cell cell = GetCell(gx, gy);
			// A visited cell that is still pending lies on the current recursion path. Returning
			// UNKNOWN here stops the recursion at a cycle.
			if (cell.tmpVisited) {
				if (cell.tmpPending) {
					return PILLOWED.UNKNOWN;
				}
				return cell.tmpPillowed;
			}
			cell.tmpVisited = true;
			if (cell.type == BLOCK_TYPE.NONE) {
				cell.tmpPillowed = PILLOWED.NO;
			}
			else if (cell.type == BLOCK_TYPE.FLOAT) {
				cell.tmpPillowed = PILLOWED.YES;
			}
			else {
				PILLOWED[] pillowed = new PILLOWED[4];
				bool[] sameType = new bool[4];
				pillowed[0] = IsPillowed(gx, gy - 1);
				pillowed[1] = IsPillowed(gx - 1, gy);
				pillowed[2] = IsPillowed(gx + 1, gy);
				pillowed[3] = IsPillowed(gx, gy + 1);
				sameType[0] = IsSameBlockType(gx, gy - 1, cell);
				sameType[1] = IsSameBlockType(gx - 1, gy, cell);
				sameType[2] = IsSameBlockType(gx + 1, gy, cell);
				sameType[3] = IsSameBlockType(gx, gy + 1, cell);
				// The cell below supports this one whatever its type. Side and upper neighbors
				// count only when they join this block.
				pillowed[1] = ((!sameType[1]) ? PILLOWED.NO : pillowed[1]);
				pillowed[2] = ((!sameType[2]) ? PILLOWED.NO : pillowed[2]);
				pillowed[3] = ((!sameType[3]) ? PILLOWED.NO : pillowed[3]);
				bool supported = pillowed[0] == PILLOWED.YES || pillowed[1] == PILLOWED.YES || pillowed[2] == PILLOWED.YES || pillowed[3] == PILLOWED.YES;
				// Blocks in the edge columns or the top row count as held.
				if (gx == BlockField.GRID_WIDTH - 1 || gx == 0 || gy == BlockField.GRID_HEIGHT - 1) {
					supported = true;
				}
				if (supported) {
					cell.tmpPillowed = PILLOWED.YES;
				}
				else {
					cell.tmpPillowed = PILLOWED.NO;
					// With no YES neighbor, the result stays UNKNOWN if any neighbor was
					// unresolved, so a later pass retries the cell.
					for (int i = 0; i < 4; i++) {
						if (pillowed[i] == PILLOWED.UNKNOWN) {
							cell.tmpPillowed = PILLOWED.UNKNOWN;
							break;
						}
					}
				}
				if (cell.tmpPillowed == PILLOWED.NO) {
					unpillowedBlocks++;
				}

			}
			cell.tmpPending = false;
			return cell.tmpPillowed;
		}
		return PILLOWED.NO;
	}
}
