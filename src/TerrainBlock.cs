/*
 * Gives each Block its tile graphics and tile-specific behaviour. Static factories instantiate the
 * Block prefab and set its grid position; Create also sets hit points, variation and a random grey
 * shade. Start then picks the atlas, frame, material, depth layer and extra decoration from the
 * tile's type info and any init data. Tiles 138 and 139 get a blink animation whose ignition
 * callback explodes them, and an exploding fuse ignites neighbouring fuses and TNT through
 * CheckFuseBlocks. Top and bottom decorations are added or destroyed by checking the grid cells
 * above and below.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TerrainBlock : MonoBehaviour {

	public static float GHOST_ALPHA = 0.5f;
	/// <summary>
	/// Darkening steps. GetRandomShade picks one at random and scales it by the tile type's shade
	/// factor.
	/// </summary>
	public static float[] shades = new float[]{0, 0.05f, .1f, .15f};
	public static int caveTiles = 192;
	
	public Block b;
	public Spritemap spritemap;
	public bool isGhost = false;
	public BlockInitObj initObj;
	public bool forceAlpha = false;
	
	/// <summary>
	/// Set in Start only for TNT, fuse and water tiles; the Play calls in this class use it.
	/// </summary>
	private int ANI_ACTION_ID;
	
	
	//*************************************************
	//  STATIC
	//*************************************************
	public static int[][] CalculateVariationAndShade(int[][] shape, int tileID){
		// Rewrites each cell of 1 or more in place as variation + 1 + shade * 10000, truncated,
		// packing both values into one int. Each cell gets its own draw. Example: variation 2 and
		// shade 1 give 2 + 1 + 10000 = 10003. Rows are read with the first row's length.
		int variation = 0;
		float rng = 0;
		for (int i = 0; i < shape.Length; i++) {
			for (int j = 0; j < shape[0].Length; j++) {
				if (shape[i][j] >= 1) {
					variation = BlockField.GetVariation(tileID);
					rng = TerrainBlock.GetRandomShade(tileID) * 10000;
					shape[i][j] = variation + 1 + (int)rng;
				}
			}	
		}
		
		return shape;
	}
	
	/// <summary>
	/// Only types with a positive shade factor get a random grey, and that shade is returned. Other
	/// types return 1 and keep their tint, except ghosts, which get white at GHOST_ALPHA.
	/// </summary>
	public static float SetRandomShade(GameObject go, int tileID, bool isGhost) {
		if (BlockLevel.GetTypeInfo(tileID).shade > 0){
			float shade = GetRandomShade(tileID);
			float ghostAlpha = 1f;
			if (isGhost){
				ghostAlpha = GHOST_ALPHA;
			}
			Block.Colorize(go, new Color(shade,shade,shade, ghostAlpha));
			return shade;
		} else if (isGhost) {
			Block.Colorize(go, new Color(1,1,1,GHOST_ALPHA));
		}
		
		return 1f;
		
	}
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so every index is valid. With a shade
	/// factor of 1 the result is 1, 0.95, 0.9 or 0.85.
	/// </summary>
	public static float GetRandomShade(int tileID) {
		return  1 - TerrainBlock.shades[UnityEngine.Random.Range(0,TerrainBlock.shades.Length)] * BlockLevel.GetTypeInfo(tileID).shade;
	}
	
	
	public static void SetShade(GameObject go, float c, bool isGhost){
		float ghostAlpha = 1f;
		if (isGhost){
			ghostAlpha = GHOST_ALPHA;
		}
		
		Block.Colorize(go, new Color(c,c,c, ghostAlpha));
	}
	
	// By what chance depending on the block type a tile will be added to a ship
	public static float GetChanceFromTileID(int blockID) {
		// Listed IDs override the 0.2 default, and ID 7 gives 1.
		float chance = 0.2f;
		switch(blockID){
			case 65:
				chance = 0.5f;
			break;
			case 22:
				chance = 0.5f;
			break;
			case 23:
				chance = 0.7f;
			break;
			case 68:
				chance = 0.5f;
			break;
			case 7:
				chance = 1f;
			break;
		}
		return chance;
	}	
	
	/// <summary>
	/// Loads the prefab from Resources on each call. The shade drawn here is stored in b.shade, and
	/// Start reapplies it with SetShade.
	/// </summary>
	public static Block Create(BLOCK_TYPE type, int tileID, Int32 gx, Int32 gy, GameObject parent, bool fromUser = true) {
		GameObject bgo = (GameObject)Instantiate(Resources.Load("Block"));
		bgo.transform.parent = parent.transform;
		Block b = bgo.GetComponent<Block>();
		b.tileID = tileID;
		b.type = type;
		b.fromUser = fromUser;
		
		b.SetPos(gx, gy);
		b.hp = BlockLevel.GetTypeInfo(tileID).hp;
		b.variations = BlockField.GetVariation(tileID);
		b.shade = SetRandomShade(bgo, tileID, false);
		return b;
	}
	
	/// <summary>
	/// Unlike Create, this leaves hp, variations, shade and fromUser at the Block's own values.
	/// isBG makes Start use the background atlas and layer.
	/// </summary>
	public static Block CreateBG(BLOCK_TYPE type, int tileID, int gx, int gy, GameObject parent) {
		GameObject bgo = (GameObject)Instantiate(Resources.Load("Block"));
		bgo.transform.parent = parent.transform;
		Block b = bgo.GetComponent<Block>();
		
		b.tileID = tileID;
		
		b.type = type;
		b.SetPos(gx, gy);
		
		b.isBG = true;
		
		return b;
	}
	
	/// <summary>
	/// Only the four orthogonal neighbours are checked, so ignition never spreads diagonally.
	/// </summary>
	public static void CheckFuseBlocks(int gx, int gy){
		CheckNextFuse(gx+1, gy);
		CheckNextFuse(gx-1, gy);
		CheckNextFuse(gx, gy+1);
		CheckNextFuse(gx, gy-1);
	}	
	/// <summary>
	/// Cells outside the view are skipped. Only STANDARD cells that hold a block react: tile 139
	/// ignites as a fuse and tile 138 as TNT.
	/// </summary>
	public static void CheckNextFuse(int gx, int gy){
		if(BlockField.IsInViewXY(gx, gy)) {
			Cell c = BlockLevel.GetCell(gx, gy);
			if (c.type ==  BLOCK_TYPE.STANDARD){
				if (c.tileID == 139 && c.block != null){
					c.block.GetComponent<TerrainBlock>().IgniteFuse();
				} else if (c.tileID == 138 && c.block != null){
					c.block.GetComponent<TerrainBlock>().IgniteTNT();
				}
			}
		}
	}
	
	
	
	
	//*************************************************
	//  PUBLIC
	//*************************************************
	
	void Awake(){
		// Start and every other method here use these cached components.
		b = GetComponent<Block>();
		spritemap = gameObject.GetComponent<Spritemap>();
	}
	
	void Start () {
		
		if (!b.isBG){
			// Opaque tiles that are neither ghosts nor forced to alpha switch to the vertex-lit
			// material; all others keep the prefab's material.
			if (BlockLevel.GetTypeInfo(b.tileID).trans == RENDER_MODE.NONE && !isGhost && !forceAlpha){
				renderer.material = (Material)Resources.Load("VertexLitMat");
			}
		}
		
		if (b.isBG){
			spritemap.Initialize(ATLAS_ID.TERRAIN_BG);
			
			Vector3 bp = transform.position;
			bp.z = BlockField.GetLayer(LAYER.BACKGROUND);
			transform.position = bp;
			
		} else {
			spritemap.Initialize(ATLAS_ID.TERRAIN);		
		}
		
		// Frame is the tile ID offset by the variation; the snow branch below may replace it.
		spritemap.SetFrameNum(b.tileID + b.variations);
		SetShade(gameObject, b.shade, isGhost);
		
		
		// INIT OBJ
		if (!b.isBG && initObj != null){
			
			// BLOCK TYPE
			if (initObj.blockType != BLOCK_TYPE.NONE){
				b.type = initObj.blockType;
				// The grid cell is updated too, so grid lookups see the overridden type.
				BlockField.GetCell(b.GetGX(), b.GetGY()).type = b.type;
			}
			
			// HP
			if (initObj.hp > 0){
				b.hp = initObj.hp;
			}
			
			
			// FG
			if (initObj.isFG == true){
				Vector3 deepBP = transform.position;
				deepBP.z = BlockField.GetLayer(LAYER.BLOCKFG);
				transform.position = deepBP;
			}
			
		
			// ANIMAL
			if (initObj.animal.id != null){
				switch(initObj.animal.id){
					case "Bird":
						Bird.Create(b.GetGX(), b.GetGY()+1, initObj.animal.dir, initObj.animal.xOffset, initObj.animal.yOffset);
					break;
					case "Owl":
						Owl.Create(b.GetGX(), b.GetGY()+1, initObj.animal.dir, initObj.animal.xOffset, initObj.animal.yOffset);
					break;
				}
			}
			
			
			// DAMAGE
			if (initObj.damage > 0){
				// Runs after the hp override above, so this hit is applied to the overridden
				// value.
				b.Hit(initObj.damage, null);
			}
		
		}
		
		
		// UPDATE TOPPING
		if (!b.isDropping){
			// Blocks that are still dropping skip this check here.
			CheckTopping();
		}
		
		// DECO
		if (!b.isBG && BlockLevel.GetTypeInfo(b.tileID).deco > 0 && BlockLevel.decoType > DECO_TYPE.NONE){
			GameObject td = (GameObject)Instantiate(Resources.Load("BlockDeco"));
			td.transform.parent = transform;
		}
		
		// TOP
		if (!b.isBG && initObj != null && initObj.topDeco > 0){
			GameObject thisTop = (GameObject)Instantiate(Resources.Load("TemplateBlock"));
			thisTop.transform.parent = transform;
			// Sits one unit above the block. Foreground blocks use the TOP layer instead of
			// BLOCKBOTTOM.
			thisTop.transform.localPosition = new Vector3(0, 1f, BlockField.GetLayer(LAYER.BLOCKBOTTOM));
			if (initObj.isFG){
				thisTop.transform.localPosition = new Vector3(0, 1f, BlockField.GetLayer(LAYER.TOP));
			}
			Spritemap thisTopSpritemap = thisTop.GetComponent<Spritemap>();
			thisTopSpritemap.Initialize(ATLAS_ID.TOPDECO_SPECIAL);
			thisTopSpritemap.SetFrameNum(initObj.topDeco);
		}
		
		// SNOW
		if (b.tileID == 7){
			// Tile 7 moves to a frame 64 past its base under snow decoration, or 65 past it in the
			// Dawn theme; snow is checked first.
			if (BlockLevel.decoType == DECO_TYPE.SNOW){
				int offsetZeroFrame = 64;
				spritemap.SetFrameNum(b.tileID + offsetZeroFrame + b.variations);
			} else if (GameManager.GetCurrentMapInfo().themeID == THEME_ID.Dawn){
				int offsetZeroFrame = 65;
				spritemap.SetFrameNum(b.tileID + offsetZeroFrame + b.variations);
			}
		}
		
		// DECO TREE
		if (!b.isBG && b.tileID == 68){
			BlockTreeDeco.Create(b);
		}
		
		if (b.tileID == 138 || b.tileID == 139) {
			int idle_frame = b.tileID + b.variations;
			// The burning frame sits 16 times the type's variation count after the idle frame.
			// Example: tile 138 with variation 1 and a type variation count of 2 gives idle frame
			// 139 and burning frame 171.
			int burning_frame = idle_frame + 16 * BlockLevel.GetTypeInfo(b.tileID).variations;
			if (b.tileID == 138){ // TNT
				float speed = 0.1f;
				// Non-looping blink of 8 frames at 0.1 s each, which is what IgniteTNT plays.
				ANI_ACTION_ID = b.spritemap.AddAnim(new int[]{idle_frame,burning_frame,idle_frame,burning_frame,idle_frame,burning_frame,idle_frame,burning_frame}, speed, false);
			} else if (b.tileID == 139){ // FUSE
				ANI_ACTION_ID = b.spritemap.AddAnim(new int[]{idle_frame,burning_frame,idle_frame,burning_frame,idle_frame}, 0.06f, false);
			}
			
		} else if (b.tileID == 73 || b.tileID == 74) {
			
			// WATER
			Vector3 tmp = transform.position; 
			tmp.z = BlockField.GetLayer(LAYER.WATER); 
			transform.position=tmp; 
		
			// Both water tiles build a looping three-frame animation from frame 73, stepping 16
			// frames, but only tile 73 starts it here.
			int startFrame = 73;
			ANI_ACTION_ID = b.spritemap.AddAnim(new int[]{startFrame, startFrame+16, startFrame+32}, 0.2f, true);
			
			if (b.tileID == 73) { // WATER TOP
				StartWaterTopAni();
			}
				
		}
		
		GameObjectExtensions.ApplyGlobalTint(gameObject);
	}	
	
	public void StartWaterTopAni(){
		b.spritemap.Play(ANI_ACTION_ID, true);
	}
	
	public void IgniteTNT(){
	
		// Being in BlockField's wait list marks the block as ignited, so repeated calls from
		// neighbouring fuses start it only once.
		if (!BlockField.I.objectsToWait.Contains(gameObject)){
			
			b.spritemap.callback = () => {
				Explode();
			};

			b.spritemap.Play(ANI_ACTION_ID, true);
			
			BlockField.I.objectsToWait.Add(gameObject);
			
		}
	}
	
	public void Explode(){
		
		Shake.Create(Camera.main.gameObject, SHAKE_TYPE.TWO_D);
		b.CreateMixedParticles(3);
		b.Remove();
		Explosion.CreateShapeExplosionAndHit(b.GetGX(), b.GetGY(), Explosion.TNT_SHAPE);
		SoundManager.I.PlaySound(SOUND_ID.Explosion, SOUND_ID.Explosion_vol);
		// The explosion shape, sound and animal scare are centred on the coordinates read after
		// Remove.
		GunUtils.I.ShooAwayAnimals(b.GetGX(), b.GetGY(), 15f);
		
	}
	
	public void IgniteFuse(){
		
		if (!BlockField.I.objectsToWait.Contains(gameObject)){
			
			b.spritemap.callback = () => {
				ExplodeFuse();
			};
			
			b.spritemap.Play(ANI_ACTION_ID, true);
			
			BlockField.I.objectsToWait.Add(gameObject);
			
		}
	}
	
	/// <summary>
	/// A fuse hits nothing itself; it only passes ignition to its four neighbours. Each link takes
	/// one five-frame animation, about 0.3 s, so a line of fuses burns one cell at a time.
	/// </summary>
	public void ExplodeFuse(){
		b.CreateMixedParticles(2);
		b.Remove();
		
		CheckFuseBlocks(b.GetGX(), b.GetGY());
	}
	
	public void ShowShipDamage(){
		
		// Swaps the tile graphics for a looping 1, 2, 3, 2 animation and hides any damage overlay
		// by setting its alpha to zero.
		spritemap.Initialize(ATLAS_ID.SHIP_DAMAGE);
		int explosionAniID = spritemap.AddAnim(new int[]{1,2,3,2}, 0.2f, true); 
		spritemap.Play(explosionAniID, true);
		
		if (b.damage != null){
			b.damage.gameObject.SetAlpha(0);
		}
	}
	
	public void UpdateTopping(){
		CheckBottomBlockForTopping();
	}
	
	public void CheckBottomBlockForTopping(){
		// Asks the block below to recheck its topping, and both side neighbours to recheck their
		// tree decoration. The gy-1 > 0 test skips row 0. The side lookups index gx-1 and gx+1
		// directly, so both must be inside the grid.
		if (b.gy-1 > 0 && BlockLevel.grid[b.gx,b.gy-1].block != null && BlockLevel.grid[b.gx,b.gy-1].type != BLOCK_TYPE.ITEM){
			BlockLevel.grid[b.gx,b.gy-1].block.GetComponent<TerrainBlock>().CheckTopping();
		}
		
		// side blocks
		if (BlockLevel.grid[b.gx-1,b.gy].block != null){ BlockLevel.grid[b.gx-1,b.gy].block.GetComponent<TerrainBlock>().CheckTreeDeco(); }
		if (BlockLevel.grid[b.gx+1,b.gy].block != null){ BlockLevel.grid[b.gx+1,b.gy].block.GetComponent<TerrainBlock>().CheckTreeDeco(); }
		
	}
	
	public bool IsOnTop(){
		// gy+1 > 0 holds for any non-negative gy, so the row above must exist in the grid. The
		// block counts as on top when that cell is empty, holds an item, or holds a type that
		// allows a topping beneath it.
		if (b.gy+1 > 0){
			bool bAllowBottomTopping = false;
			BLOCK_TYPE btype = BlockLevel.grid[b.gx,b.gy+1].type;
			if (btype != BLOCK_TYPE.NONE && btype != BLOCK_TYPE.ITEM){
				bAllowBottomTopping = BlockLevel.GetTypeInfo(BlockLevel.grid[b.gx,b.gy+1].tileID).allowBottomTopping;
			} else if (btype == BLOCK_TYPE.ITEM){
				bAllowBottomTopping = true;
			}
			return btype == BLOCK_TYPE.NONE || bAllowBottomTopping;
		}
		return false;
	}
	
	public bool IsOnBottom(){
		// True only when the row below is in range and its cell is empty.
		if (!BlockField.IsInRangeY(b.gy-1)){
			return false;
		}
		BLOCK_TYPE btype = BlockLevel.grid[b.gx,b.gy-1].type;
		return btype == BLOCK_TYPE.NONE;
	}
	
	public void CheckTreeDeco(){
		BlockTreeDeco.Check(b);
	}
	
	
	public void CheckTopping(){
		// Backgrounds, items and guns never get decoration, and neither does any block when the
		// level's deco type is NONE.
		if (!b.isBG && BlockLevel.decoType > DECO_TYPE.NONE && b.type != BLOCK_TYPE.ITEM && b.type != BLOCK_TYPE.GUN){
			// TOP
			if (BlockLevel.GetTypeInfo(b.tileID).topping){
				if (IsOnTop()){
					// A BlockTop child is created at most once, and its animation is off in intro
					// mode.
					if (gameObject.GetComponentInChildren<BlockTop>() == null){
						GameObject btop = (GameObject)Instantiate(Resources.Load("BlockTop"));
						btop.transform.parent = transform;
						btop.GetComponent<BlockTop>().gx = b.GetGX();
						btop.GetComponent<BlockTop>().gy = b.GetGY();
						btop.GetComponent<BlockTop>().animate = !GunUtils.I.introMode;
					}
				} else {
					if (gameObject.GetComponentInChildren<BlockTop>() != null){
						Destroy(gameObject.GetComponentInChildren<BlockTop>().gameObject);
					}
				}
			}
			
			// BOTTOM
			if (BlockLevel.GetTypeInfo(b.tileID).topping || initObj != null && initObj.bottomDeco > 0){
				if (IsOnBottom()){
					if (gameObject.GetComponentInChildren<BlockBottom>() == null){
						// dirty force remove 
						bool allow = true;
						// Under WOODLAND decoration, tiles 17 and 2 never get a bottom decoration.
						if (BlockLevel.decoType == DECO_TYPE.WOODLAND){
							if (b.tileID == 17 || b.tileID == 2){ allow = false; }
						}
						if (allow){
							GameObject btop = (GameObject)Instantiate(Resources.Load("BlockBottom"));
							btop.transform.parent = transform;
							BlockBottom bb = btop.GetComponent<BlockBottom>();
							bb.gx = b.GetGX();
							bb.gy = b.GetGY();
							bb.animate = !GunUtils.I.introMode;
						}
					}
				} else{
					if (gameObject.GetComponentInChildren<BlockBottom>() != null){
						Destroy(gameObject.GetComponentInChildren<BlockBottom>().gameObject);
					}
				}
			}
			
		}
		
	}
}
