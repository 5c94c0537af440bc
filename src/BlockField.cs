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
	/// <summary>
	/// Piece shapes, shape[x][y] with y up: O, L, J, S, Z, T, I and the tutorial's two-cell piece.
	/// </summary>
	public static int[][][] BLOCK_SHAPES = new int[][][] {
		new int[][] { new int[] {1,1}, new int[] {1,1} },
		new int[][] { new int[] {1,1,1}, new int[] {1,0,0} },
		new int[][] { new int[] {1,0,0}, new int[] {1,1,1} },
		new int[][] { new int[] {1,0}, new int[] {1,1}, new int[] {0,1} },
		new int[][] { new int[] {0,1}, new int[] {1,1}, new int[] {1,0} },
		new int[][] { new int[] {0,1}, new int[] {1,1}, new int[] {0,1} },
		new int[][] { new int[] {1,1,1,1} },
		new int[][] { new int[] {1,1} }
	};
	// Index into BLOCK_SHAPES of the next new piece, -1 for a random one.
	public static int nextBlockShape = -1;
	public static DropBlock currentBlock;
	public static Vector2 gridPos;

	public int currentMoveCounter;
	public Vector2 desiredPos;
	public GameObject desiredPosObserver;
	public List<GameObject> objectsToWait = new List<GameObject>();
	public bool useSecureInsertion;
	public bool waitingForSecureInsertion;

	DropBlock ghost;
	// The character the falling item shows its upgrade on, and the item.
	Gun upgradeGun;
	int upgradeItem;

	void Awake() {
		BF = this;
		I = this;
		objectsToWait = new List<GameObject>();
		// gridPos is static, so a window a script moved in an earlier level must not carry over.
		gridPos = Vector2.zero;
		currentBlock = null;
		nextBlockShape = -1;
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
	// TRAJECTORY, ENEMY and AIM are offsets from a gun or block. Bullet and Trajectory measure hits
	// in 3D from the shooter's depth to cell centres at z 0 (limit 1.8), so the gun depth of -1.5
	// leaves about one cell in the plane: a shot does not hit the block under its own gun.
	public static float GetLayer(LAYER layer) {
		switch (layer) {
			case LAYER.BACKGROUND: return 1f;
			case LAYER.BLOCKBOTTOM: return 0.1f;
			case LAYER.GRASS: return -0.05f;
			case LAYER.TOP: return -0.1f;
			case LAYER.GUNBG: return -0.5f;
			case LAYER.GUN: return -1.5f;
			case LAYER.ENEMY: return -0.1f;
			case LAYER.WATER: return -1.7f;
			case LAYER.COMPUTER: return -1.8f;
			case LAYER.BLOCKFG: return -2f;
			case LAYER.FOREGROUND: return -2.5f;
			case LAYER.TRAJECTORY: return -0.05f;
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

	/// <summary>
	/// The falling piece can move by dx, dy: its cells stay in the window's columns, above the bottom
	/// limit and off terrain (rows above the grid are free). Characters stop it sideways; falling,
	/// a block piece lifts those under it if there is room above it (an item lands on them).
	/// </summary>
	public bool CanMove(int dx, int dy) {
		return currentBlock != null && Fits(currentBlock.shape, currentBlock.GetGX() + dx, currentBlock.GetGY() + dy, dy < 0 && !currentBlock.isItem);
	}

	public void MoveLeft() {
		if (CanMove(-1, 0)) {
			currentBlock.SetLeft();
			PieceMoved();
		}
	}

	public void MoveRight() {
		if (CanMove(1, 0)) {
			currentBlock.SetRight();
			PieceMoved();
		}
	}

	public void MoveDown() {
		if (CanMove(0, -1)) {
			currentBlock.SetDown();
			PieceMoved();
		}
	}

	// A quarter turn clockwise.
	public void RotateRight() {
		Rotate(1);
	}

	public void RotateLeft() {
		Rotate(3);
	}

	// turns clockwise quarter turns, shifted as DropBlock.Rotate shifts a shape four cells long.
	void Rotate(int turns) {
		if (currentBlock == null || currentBlock.GetShapeWidth() == currentBlock.GetShapeHeight()) {
			return;
		}
		int[][] shape = currentBlock.shape;
		int gx = currentBlock.GetGX();
		int gy = currentBlock.GetGY();
		for (int i = 0; i < turns; i++) {
			shape = MathUtils.Rotate2DArray(shape);
			if (shape[0].Length == 4) {
				gx += 1;
				gy -= 2;
			} else if (shape.Length == 4) {
				gx -= 1;
				gy += 2;
			}
		}
		if (Fits(shape, gx, gy, false)) {
			for (int i = 0; i < turns; i++) {
				currentBlock.Rotate();
			}
			PieceMoved();
		}
	}

	// Characters lifted by the piece ride on it; the ghost follows.
	void PieceMoved() {
		GunUtils.I.ResetTempPush();
		if (!currentBlock.isItem) {
			foreach (Gun g in GunUtils.I.guns) {
				int top = ColumnTop(currentBlock.shape, g.GetGX() - currentBlock.GetGX());
				if (top >= 0 && g.GetGY() >= currentBlock.GetGY() && g.GetGY() <= currentBlock.GetGY() + top) {
					g.SetTempPush(currentBlock.GetGY() + top + 1);
				}
			}
		}
		UpdateGhost();
	}

	// The highest filled cell of column x of the shape, -1 for none (or x outside it).
	static int ColumnTop(int[][] shape, int x) {
		if (x < 0 || x >= shape.Length) {
			return -1;
		}
		for (int y = shape[x].Length - 1; y >= 0; y--) {
			if (shape[x][y] >= 1) {
				return y;
			}
		}
		return -1;
	}

	// A character's row before the piece lifted it.
	static int RestingGY(Gun g) {
		return g.HasTempPush() ? g.orgY : g.GetGY();
	}

	bool Fits(int[][] shape, int gx, int gy, bool lift) {
		for (int i = 0; i < shape.Length; i++) {
			for (int j = 0; j < shape[i].Length; j++) {
				if (shape[i][j] < 1) {
					continue;
				}
				int x = gx + i;
				int y = gy + j;
				if (x < GetGridX() || x >= GetGridX() + GRID_WIDTH || y < GetGridY() + GetBottomLimit()) {
					return false;
				}
				if (y < BlockLevel.grid.GetLength(1) && BlockLevel.grid[x, y].type != BLOCK_TYPE.NONE) {
					return false;
				}
			}
		}
		foreach (Gun g in GunUtils.I.guns) {
			int top = ColumnTop(shape, g.GetGX() - gx);
			int y = RestingGY(g);
			if (top >= 0 && y >= gy && y <= gy + top) {
				if (!lift || !IsPassable(g.GetGX(), gy + top + 1)) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The ghost shows the piece where it would land; over a character, a falling item shows what it
	/// would do to it.
	/// </summary>
	public void UpdateGhost() {
		if (currentBlock == null) {
			RemoveGhost();
			return;
		}
		int gx = currentBlock.GetGX();
		int gy = currentBlock.GetGY();
		while (Fits(currentBlock.shape, gx, gy - 1, !currentBlock.isItem)) {
			gy--;
		}
		if (ghost != null && !currentBlock.isItem && ghost.shape != currentBlock.shape) {
			RemoveGhost();
		}
		if (ghost == null) {
			Block b = currentBlock.isItem ? DropBlock.CreateItem(currentBlock.tileID, gx, gy) : DropBlock.CreateBlock(currentBlock.type, currentBlock.tileID, currentBlock.shape, gx, gy);
			b.gameObject.name = "Ghost";
			ghost = b.GetComponent<DropBlock>();
			ghost.isGhost = true;
		}
		ghost.SetPos(gx, gy);
		if (currentBlock.isItem) {
			ShowUpgrade(GunUtils.I.PickGunAt(gx, gy - 1));
		}
	}

	void RemoveGhost() {
		ShowUpgrade(null);
		if (ghost != null) {
			Destroy(ghost.gameObject);
			ghost = null;
		}
	}

	// The upgrade preview of the falling item on g only.
	void ShowUpgrade(Gun g) {
		if (g == upgradeGun) {
			return;
		}
		if (upgradeGun != null) {
			Item.StopUpgrade(upgradeItem, upgradeGun);
		}
		upgradeGun = g;
		if (g != null) {
			upgradeItem = currentBlock.tileID;
			Item.ShowUpgrade(upgradeItem, g);
		}
	}

	/// <summary>
	/// The next piece at the top centre: the first entry of the inventory bar (an upgrade item, a
	/// container's block or a block), or else a new shape.
	/// </summary>
	public void NextBlock() {
		Block b;
		ItemBarBlock next = ItemBar.INVENTAR.GetNext();
		if (next == null) {
			int tileID = NewTileID();
			b = DropBlock.CreateBlock(BlockLevel.GetTypeInfo(tileID).type, tileID, NewShape(tileID), 0, 0);
		} else {
			int contained = next.isItem ? Item.GetContainedTileID(next.tileID) : 0;
			if (contained > 0) {
				b = DropBlock.CreateBlock(BlockLevel.GetTypeInfo(contained).type, contained, new int[][] { new int[] { 1 } }, 0, 0);
			} else if (next.isItem) {
				b = DropBlock.CreateItem(next.tileID, 0, 0);
			} else {
				b = DropBlock.CreateBlock(next.type, next.tileID, next.shape, 0, 0);
			}
			Destroy(next.gameObject);
		}
		currentBlock = b.GetComponent<DropBlock>();
		waitingForSecureInsertion = false;
		currentBlock.SetPos(GetCenterPos(), GetGridY() + GRID_HEIGHT - currentBlock.GetShapeHeight());
		PieceMoved();
		// The field is full, the piece can't fall into it: the round is lost.
		if (!CanMove(0, -1)) {
			SoundManager.I.PlaySound(SOUND_ID.GameOver, SOUND_ID.GameOver_vol);
			BoardComputer.ShowGameOverReaction();
			GameManager.RestartLevel();
		}
	}

	// Queues a new piece in the inventory bar.
	public void AddNextBlock() {
		int tileID = NewTileID();
		ItemBar.INVENTAR.AddBlock(BlockLevel.GetTypeInfo(tileID).type, tileID, NewShape(tileID));
	}

	static int NewTileID() {
		if (DROPPING_TILES == null || DROPPING_TILES.Length == 0) {
			return 1;
		}
		return DROPPING_TILES[Random.Range(0, DROPPING_TILES.Length)];
	}

	// A copy of BLOCK_SHAPES[nextBlockShape] (then unset) or of a random shape of the first seven,
	// with each cell's variation and shade.
	static int[][] NewShape(int tileID) {
		int n = (nextBlockShape >= 0) ? nextBlockShape : Random.Range(0, 7);
		nextBlockShape = -1;
		int[][] shape = new int[BLOCK_SHAPES[n].Length][];
		for (int i = 0; i < shape.Length; i++) {
			shape[i] = (int[])BLOCK_SHAPES[n][i].Clone();
		}
		return TerrainBlock.CalculateVariationAndShade(shape, tileID);
	}

	/// <summary>
	/// The piece that can fall no further becomes terrain blocks in the grid (an item: an item there,
	/// or the upgrade of the character under it). With desiredPos set, landing there sends
	/// FlagBlockSuccess to desiredPosObserver and unsets desiredPos; elsewhere FlagBlockFailed, and a
	/// block piece starts again at the top. Returns whether it landed.
	/// </summary>
	public bool Land() {
		DropBlock db = currentBlock;
		int gx = db.GetGX();
		int gy = db.GetGY();
		Vector2 pos = new Vector2(gx, gy);
		Gun g = db.isItem ? GunUtils.I.PickGunAt(gx, gy - 1) : null;
		bool upgraded = false;
		if (g != null) {
			pos.y = gy - 1;
			ShowUpgrade(null);
			upgraded = Item.Upgrade(db.tileID, g);
		}
		if (desiredPos != Vector2.one && desiredPosObserver != null) {
			if (pos == desiredPos && (g == null || upgraded)) {
				desiredPos = Vector2.one;
				desiredPosObserver.SendMessage("FlagBlockSuccess", SendMessageOptions.DontRequireReceiver);
			} else {
				desiredPosObserver.SendMessage("FlagBlockFailed", SendMessageOptions.DontRequireReceiver);
				if (!db.isItem) {
					db.SetPos(GetCenterPos(), GetGridY() + GRID_HEIGHT - db.GetShapeHeight());
					PieceMoved();
					return false;
				}
			}
		}
		if (db.isItem) {
			if (g == null) {
				Item.Create(db.tileID, gx, gy, gameObject);
			}
		} else {
			for (int i = 0; i < db.GetShapeWidth(); i++) {
				for (int j = 0; j < db.GetShapeHeight(); j++) {
					if (db.shape[i][j] >= 1 && IsInGrid(gx + i, gy + j)) {
						Block b = CreateBlockInGrid(db.type, db.tileID, gx + i, gy + j).GetComponent<Block>();
						b.variations = DropBlock.GetVariationFromShape(db.shape[i][j]);
						b.shade = DropBlock.GetShadeFromShape(db.shape[i][j]);
					}
				}
			}
		}
		GunUtils.I.UpdateTempPush();
		RemoveDropBlock();
		return true;
	}

	// The falling piece and its ghost go (into the safe, or landed).
	public void RemoveDropBlock() {
		RemoveGhost();
		GunUtils.I.ResetTempPush();
		waitingForSecureInsertion = false;
		if (currentBlock != null) {
			Destroy(currentBlock.gameObject);
			currentBlock = null;
		}
	}

	// Removes the blocks the player placed from column fromGX on.
	public void ClearUserBlocks(int fromGX) {
		for (int x = Mathf.Max(fromGX, 0); x < BlockLevel.grid.GetLength(0); x++) {
			for (int y = 0; y < BlockLevel.grid.GetLength(1); y++) {
				Block b = GetBlockFromCell(x, y);
				if (b != null && b.fromUser && b.type != BLOCK_TYPE.ITEM) {
					b.Remove();
				}
			}
		}
	}

	// A terrain block placed by the player into the grid cell gx, gy.
	public GameObject CreateBlockInGrid(BLOCK_TYPE type, int tileID, int gx, int gy) {
		Block b = TerrainBlock.Create(type, tileID, gx, gy, gameObject, true);
		Cell cell = BlockLevel.grid[gx, gy];
		cell.type = type;
		cell.tileID = tileID;
		cell.block = b.gameObject;
		b.CheckBottomTopping();
		return b.gameObject;
	}

	// Column where a new piece appears.
	public int GetCenterPos() {
		return GetGridX() + GRID_WIDTH / 2 - 1;
	}
}
