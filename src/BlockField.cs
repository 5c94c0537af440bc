using UnityEngine;
using System.Collections.Generic;

// The play field: the visible grid window, the falling DropBlock under the player's control and the depth layers.
public class BlockField : MonoBehaviour {

	public static BlockField BF;
	public static BlockField I;

	public static float BLOCK_SIZE = 1f;
	public static int GRID_WIDTH;
	public static int GRID_HEIGHT;
	public static int[] DROPPING_TILES;
	public static int[][][] BLOCK_SHAPES;
	public static int nextBlockShape;
	public static DropBlock currentBlock;
	public static Vector2 gridPos;

	public int currentMoveCounter;
	public Vector2 desiredPos;
	public GameObject desiredPosObserver;
	public List<GameObject> objectsToWait = new List<GameObject>();
	public bool useSecureInsertion;
	public bool waitingForSecureInsertion;

	void Awake() {
		BF = this;
		I = this;
		objectsToWait = new List<GameObject>();
		// gridPos is static, so a window a script moved in an earlier level must not carry over.
		gridPos = Vector2.zero;
	}

	// w, h: the visible window in cells.
	public static void SetGridDim(int w, int h) {
		GRID_WIDTH = w;
		GRID_HEIGHT = h;
	}

	public static int GetGridWidth() {
		return GRID_WIDTH;
	}

	public static int GetGridHeight() {
		return GRID_HEIGHT;
	}

	// Window origin (bottom left) in absolute grid cells.
	public static int GetGridX() {
		return (int)gridPos.x;
	}

	public static int GetGridY() {
		return (int)gridPos.y;
	}

	public static bool CheckIdx(int idx, int count) {
		return idx >= 0 && idx < count;
	}

	// gx, gy are absolute grid positions.
	public static Cell GetCell(int gx, int gy) {
		return BlockLevel.GetCell(gx, gy);
	}

	// null when the cell is empty or outside the grid.
	public static Block GetBlockFromCell(int gx, int gy) {
		if (!IsInGrid(gx, gy) || BlockLevel.grid[gx, gy].block == null) {
			return null;
		}
		return BlockLevel.grid[gx, gy].block.GetComponent<Block>();
	}

	// Lowest window row a character may stand in; row 0 is the abyss (BlockPhysic drops blocks out there too).
	public static int GetBottomLimit() {
		return 1;
	}

	// z depth per layer (the camera looks along +z, so smaller is nearer). GUN, BACKGROUND, BLOCKFG, WATER,
	// COMPUTER and FOREGROUND are world depths; TOP, GRASS and BLOCKBOTTOM are offsets inside a block;
	// TRAJECTORY, ENEMY and AIM are offsets from a gun or block.
	public static float GetLayer(LAYER layer) {
		switch (layer) {
			case LAYER.BACKGROUND: return 1f;
			case LAYER.BLOCKBOTTOM: return 0.1f;
			case LAYER.GRASS: return -0.05f;
			case LAYER.TOP: return -0.1f;
			case LAYER.GUNBG: return -0.5f;
			case LAYER.GUN: return -1f;
			case LAYER.ENEMY: return -0.1f;
			case LAYER.WATER: return -1.2f;
			case LAYER.COMPUTER: return -1.5f;
			case LAYER.BLOCKFG: return -2f;
			case LAYER.FOREGROUND: return -2.5f;
			case LAYER.TRAJECTORY: return 0.5f;
			case LAYER.AIM: return -3f;
		}
		return 0f;
	}

	// Row of the first non-empty cell below gx, gy; the window's bottom row when there is none.
	public static int GetNextBottomBlockFromPos(int gx, int gy) {
		int y = gy - 1;
		while (y > GetGridY() && GetCell(gx, y).type == BLOCK_TYPE.NONE) {
			y--;
		}
		return y;
	}

	// Random variation index of the tile: its frame is tileID plus this.
	public static int GetVariation(int tileID) {
		return Random.Range(0, BlockLevel.GetTypeInfo(tileID).variations);
	}

	// A character at gx, gy can step in dir: the cell ahead is free, or it climbs one cell.
	public static bool IsGunPassable(int gx, int gy, int dir) {
		return IsPassable(gx + dir, gy) || (IsPassable(gx + dir, gy + 1) && IsPassable(gx, gy + 1));
	}

	public static bool IsInRangeY(int gy) {
		return CheckIdx(gy - GetGridY(), GRID_HEIGHT) && CheckIdx(gy, BlockLevel.grid.GetLength(1));
	}

	// A world position (the field sits at the origin, cell gx, gy spans x gx..gx+1, y gy-1..gy) in the
	// window's columns and above its bottom; above the window a shot may still come down.
	public static bool IsInViewPos(Vector3 pos) {
		return pos.x >= GetGridX() && pos.x < GetGridX() + GRID_WIDTH && pos.y >= GetGridY() - 1;
	}

	public static bool IsInViewXY(int gx, int gy) {
		return CheckIdx(gx - GetGridX(), GRID_WIDTH) && CheckIdx(gy - GetGridY(), GRID_HEIGHT) && IsInGrid(gx, gy);
	}

	// Free for a character: an empty cell inside the grid.
	public static bool IsPassable(int gx, int gy) {
		return IsInGrid(gx, gy) && BlockLevel.grid[gx, gy].type == BLOCK_TYPE.NONE;
	}

	// Stepping into gx, gy would drop a character through the window's bottom row (nothing below to land on).
	public static bool isDeathFall(int gx, int gy) {
		if (!IsInGrid(gx, gy) || gy <= GetGridY()) {
			return true;
		}
		return IsPassable(gx, gy) && GetCell(gx, GetNextBottomBlockFromPos(gx, gy)).type == BLOCK_TYPE.NONE;
	}

	static bool IsInGrid(int gx, int gy) {
		return CheckIdx(gx, BlockLevel.grid.GetLength(0)) && CheckIdx(gy, BlockLevel.grid.GetLength(1));
	}

	/// <summary>
	/// Builds the level from BlockLevel's grids: terrain and background blocks, the characters of the Guns
	/// group (their cells are empty again afterwards), the items and the map's level objects.
	/// </summary>
	public void CreateLevel() {
		int w = BlockLevel.grid.GetLength(0);
		int h = BlockLevel.grid.GetLength(1);
		// Without a MapBG layer BlockLevel leaves gridBG as it was; the decorations read it, so it
		// becomes empty.
		if (BlockLevel.I.mapBGXML == null) {
			BlockLevel.gridBG = new Cell[w, h];
			for (int x = 0; x < w; x++) {
				for (int y = 0; y < h; y++) {
					BlockLevel.gridBG[x, y] = new Cell();
				}
			}
		}

		for (int x = 0; x < w; x++) {
			for (int y = 0; y < h; y++) {
				Cell bg = BlockLevel.gridBG[x, y];
				if (bg.type != BLOCK_TYPE.NONE) {
					bg.block = TerrainBlock.CreateBG(bg.type, bg.tileID, x, y, gameObject).gameObject;
				}

				Cell cell = BlockLevel.grid[x, y];
				if (cell.type == BLOCK_TYPE.GUN) {
					Gun g = GunUtils.I.Create(cell.gunInitObj.charType, x, y, gameObject);
					g.dataObj = cell.gunInitObj;
					cell.Clear();
				} else if (cell.type == BLOCK_TYPE.ITEM) {
					// Item.Create takes the goal from the cell's itemInitObj.
					Item.Create(cell.tileID, x, y, gameObject);
				} else if (cell.type != BLOCK_TYPE.NONE) {
					Block b = TerrainBlock.Create(cell.type, cell.tileID, x, y, gameObject, false);
					b.GetComponent<TerrainBlock>().initObj = cell.blockInitObj;
					cell.block = b.gameObject;
				}
			}
		}

		// Level objects with an atlas (shipFront, shipLight) are shown as sprites covering their rectangle.
		foreach (LevelObject lo in BlockLevel.levelObjects) {
			if (lo.isFG || lo.isBG) {
				GameObject go = (GameObject)Instantiate(Resources.Load("TemplateBlock"));
				go.name = lo.name;
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3(lo.pos.x, lo.pos.y, GetLayer(lo.isFG ? LAYER.FOREGROUND : LAYER.BACKGROUND));
				go.transform.localScale = new Vector3(lo.size.x, lo.size.y, 1);
				go.GetComponent<Spritemap>().Initialize(lo.atlasID);
			}
		}
	}

	public void MoveLeft() {
	}

	public void MoveRight() {
	}

	public void MoveDown() {
	}

	public void RotateLeft() {
	}

	public void RotateRight() {
	}

	public void UpdateGhost() {
	}

	public void RemoveDropBlock() {
	}

	public void ClearUserBlocks(int fromGX) {
	}

	public GameObject CreateBlockInGrid(BLOCK_TYPE type, int tileID, int gx, int gy) {
		return null;
	}

	public int GetCenterPos() {
		return 0;
	}
}
