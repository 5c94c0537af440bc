using UnityEngine;

/// <summary>
/// Detects blocks that have lost support and drops them one row per successful Check call until
/// every block rests on something.
/// </summary>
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
		return BlockLevel.grid[gx + BlockField.GetGridX(), gy + BlockField.GetGridY()];
	}

	/// <summary>
	/// Returns true while more falling is still pending, so callers keep calling it each step until
	/// it returns false.
	/// </summary>
	public bool Check() {
		if (reqPillowing) {
			CalcTmpPillowed();
			MoveUnpillowedBlocksDown();
			if (unpillowedBlocks == 0) {
				reqPillowing = false;
			}
		}
		return reqPillowing;
	}

	/// <summary>
	/// Row 0 is never scanned: it is the floor and cells there are never marked or moved.
	/// </summary>
	public void CalcTmpPillowed() {
		unpillowedBlocks = 0;
		int num = 0;
		int num2 = BlockField.GRID_WIDTH * BlockField.GRID_HEIGHT;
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
				Cell cell2 = GetCell(l, k);
				cell2.tmpPillowed = IsPillowed(l, k);
				if (cell2.tmpPillowed == PILLOWED.UNKNOWN) {
					num++;
				}
			}
		}
		// Cells on a cycle of mutual dependence stay UNKNOWN, so the relaxation repeats while the
		// UNKNOWN count shrinks. Once a pass resolves nothing more, whatever remains UNKNOWN has
		// no path to support and becomes NO.
		while (num < num2) {
			num2 = num;
			num = 0;
			for (int m = 1; m < BlockField.GRID_HEIGHT; m++) {
				for (int n = 0; n < BlockField.GRID_WIDTH; n++) {
					Cell cell3 = GetCell(n, m);
					if (cell3.tmpPillowed == PILLOWED.UNKNOWN) {
						cell3.tmpPending = true;
						cell3.tmpVisited = false;
					}
				}
			}
			for (int num3 = 1; num3 < BlockField.GRID_HEIGHT; num3++) {
				for (int num4 = 0; num4 < BlockField.GRID_WIDTH; num4++) {
					Cell cell4 = GetCell(num4, num3);
					cell4.tmpPillowed = IsPillowed(num4, num3);
					if (cell4.tmpPillowed == PILLOWED.UNKNOWN) {
						num++;
					}
				}
			}
		}
		if (num > 0) {
			for (int num5 = 1; num5 < BlockField.GRID_HEIGHT; num5++) {
				for (int num6 = 0; num6 < BlockField.GRID_WIDTH; num6++) {
					Cell cell5 = GetCell(num6, num5);
					if (cell5.tmpPillowed == PILLOWED.UNKNOWN) {
						cell5.tmpPillowed = PILLOWED.NO;
						unpillowedBlocks++;
					}
				}
			}
		}
	}

	public void MoveUnpillowedBlocksDown() {
		bool flag = true;
		// If any falling block sits directly on a supported solid block, nothing moves this step.
		// Items, liquid, transient cells and out-of-range types do not count as a resting surface.
		for (int i = 1; i < BlockField.GRID_HEIGHT && flag; i++) {
			for (int j = 0; j < BlockField.GRID_WIDTH && flag; j++) {
				Cell cell = GetCell(j, i);
				if (cell.type != 0 && cell.tmpPillowed == PILLOWED.NO) {
					Cell cell2 = GetCell(j, i - 1);
					if (cell2.tmpPillowed == PILLOWED.YES && BlockField.CheckIdx((int) cell2.type, Block.BLOCK_TYPE_COL_COUNT) && cell2.type != BLOCK_TYPE.ITEM && cell2.type != BLOCK_TYPE.LIQUID && cell2.type != BLOCK_TYPE.TRANSIENT) {
						flag = false;
					}
				}
			}
		}
		if (flag) {
			// Rows are scanned upward and each cell moves into the one below it, which has already
			// been vacated, so a falling stack shifts down as a whole without overwriting.
			for (int k = 1; k < BlockField.GRID_HEIGHT && flag; k++) {
				for (int l = 0; l < BlockField.GRID_WIDTH && flag; l++) {
					Cell cell3 = GetCell(l, k);
					if (cell3.type != BLOCK_TYPE.NONE && cell3.tmpPillowed == PILLOWED.NO) {
						if (k > 0) {
							Cell cell4 = GetCell(l, k - 1);
							cell4.CopyFrom(cell3);
							if (cell4.block) {
								// A block that would land in row 0 is destroyed instead of moved.
								if (k == 1) {
									if (cell4.block) {
										GameObject.Destroy(cell4.block);
									}
									cell4.Clear();
								}
								else {
									cell4.block.GetComponent<Block>().MoveDown(1);
								}
							}
						}
						cell3.Clear();
					}
				}
			}
		}
	}

	public bool IsSameBlockType(int gx, int gy, Cell source) {
		if (BlockField.CheckIdx(gx, BlockField.GRID_WIDTH) && BlockField.CheckIdx(gy, BlockField.GRID_HEIGHT)) {
			Cell cell = GetCell(gx, gy);
			// Sticky blocks bond to any solid neighbour. Slippy blocks, items, liquid and
			// transient cells bond to nothing, so they only rest on what lies beneath them.
			return cell.type != 0 && (cell.tileID == source.tileID || source.type == BLOCK_TYPE.STICKY) && source.type != BLOCK_TYPE.SLIPPY && source.type != BLOCK_TYPE.ITEM && source.type != BLOCK_TYPE.LIQUID && source.type != BLOCK_TYPE.TRANSIENT;
		}
		return false;
	}

	/// <summary>
	/// Memoised depth-first search. A cell that is visited but still pending is on the current
	/// path, so it reports UNKNOWN to break the cycle. Positions outside the grid count as
	/// unsupported.
	/// </summary>
	public PILLOWED IsPillowed(int gx, int gy) {
		if (BlockField.CheckIdx(gx, BlockField.GRID_WIDTH) && BlockField.CheckIdx(gy, BlockField.GRID_HEIGHT)) {
			Cell cell = GetCell(gx, gy);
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
				PILLOWED[] array = new PILLOWED[4];
				bool[] array2 = new bool[4];
				array[0] = IsPillowed(gx, gy - 1);
				array[1] = IsPillowed(gx - 1, gy);
				array[2] = IsPillowed(gx + 1, gy);
				array[3] = IsPillowed(gx, gy + 1);
				array2[0] = IsSameBlockType(gx, gy - 1, cell);
				array2[1] = IsSameBlockType(gx - 1, gy, cell);
				array2[2] = IsSameBlockType(gx + 1, gy, cell);
				array2[3] = IsSameBlockType(gx, gy + 1, cell);
				// The cell below supports regardless of tile type; side and upper neighbours count
				// only when they bond as the same block type.
				array[1] = ((!array2[1]) ? PILLOWED.NO : array[1]);
				array[2] = ((!array2[2]) ? PILLOWED.NO : array[2]);
				array[3] = ((!array2[3]) ? PILLOWED.NO : array[3]);
				bool flag = array[0] == PILLOWED.YES || array[1] == PILLOWED.YES || array[2] == PILLOWED.YES || array[3] == PILLOWED.YES;
				// The left and right edges and the top row are always treated as anchored.
				if (gx == BlockField.GRID_WIDTH - 1 || gx == 0 || gy == BlockField.GRID_HEIGHT - 1) {
					flag = true;
				}
				if (flag) {
					cell.tmpPillowed = PILLOWED.YES;
				}
				else {
					cell.tmpPillowed = PILLOWED.NO;
					for (int i = 0; i < 4; i++) {
						if (array[i] == PILLOWED.UNKNOWN) {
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
