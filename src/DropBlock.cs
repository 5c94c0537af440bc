/*
 * Represents a falling piece as a grid shape whose filled cells become child terrain blocks, or a
 * single item child. The static factories instantiate the DropBlock prefab under the block field
 * with its renderer off and set type, tile and shape before Start builds the children. Movement
 * goes through the sibling Block's grid coordinates, rotation swaps the shape and rebuilds the
 * children, and blinking runs until Secured stops it and clears the field's wait for insertion.
 */
using UnityEngine;
using System.Collections;

public class DropBlock : MonoBehaviour {

	public BLOCK_TYPE type;
	public Block b;
	
	public bool rotationLocked;

	public bool isGhost;
	public bool isItem;
	public bool secured;

	/// <summary>
	/// Indexed as shape[x][y]: the outer length is the width and each inner length the height; a
	/// cell value of 1 or more is filled.
	/// </summary>
	public int[][] shape = new int[][]{new int[]{1}};
	public int[][] orgShape = new int[][]{new int[]{1}};
	public int tileID = 1;
	
	/// <summary>
	/// Takes the last two decimal digits of a cell value minus one, e.g. 12305 gives 05, so
	/// variation 4; a value of 7 gives 6.
	/// </summary>
	public static int GetVariationFromShape (int shape) {
		string tmp = shape.ToString();
		if(tmp.Length <= 2) return shape-1;
		else return int.Parse(tmp.Substring(tmp.Length-2, 2))-1;
	}
	
	/// <summary>
	/// Takes the digits before the last three, divided by ten, e.g. 12305 gives 1.2; values of
	/// three digits or fewer give 1.
	/// </summary>
	public static float GetShadeFromShape (int shape) {
		string tmp = shape.ToString();
		if(tmp.Length <= 3) return 1;
		else return int.Parse(tmp.Substring(0, tmp.Length-3))/10.0f;
	}
	
	public static Block CreateItem (int tileID, int gx, int gy) {
		GameObject go = (GameObject)Instantiate(Resources.Load("DropBlock"));
		go.transform.parent = BlockField.BF.transform;
		DropBlock db = go.GetComponent<DropBlock>();
		db.type = BLOCK_TYPE.ITEM;
		db.tileID = tileID;
		db.isItem = true;
		
		go.renderer.enabled = false;
		return go.GetComponent<Block>();
	}
	
	public static Block CreateBlock (BLOCK_TYPE type, int tileID, int[][] shape, int gx, int gy) {
		GameObject go = (GameObject)Instantiate(Resources.Load("DropBlock"));
		go.transform.parent = BlockField.BF.transform;
		DropBlock db = go.GetComponent<DropBlock>();
		
		db.type = type;
		db.tileID = tileID;
		db.shape = shape;
		// Both fields hold the same array reference here; Rotate only reassigns shape.
		db.orgShape = shape;
		
		go.renderer.enabled = false;
		return go.GetComponent<Block>();
	}
	
	public BLOCK_TYPE GetBlockType () {
		return type;
	}
	
	public int GetTileID () {
		return tileID;
	}
	
	public int GetGX () { return b.gx; }
	public int GetGY () { return b.gy; }
	
	/// <summary>
	/// Exclusive right edge: gx 3 with width 2 gives 5.
	/// </summary>
	public int GetGX2 () { return shape.Length+GetGX(); }
	public int GetGY2 () { return shape[0].Length+GetGY(); }
	
	public int GetShapeWidth () { return shape.Length; }
	public int GetShapeHeight () { return shape[0].Length; }
	
	public bool IsShape (int x, int y) {
		return shape[x][y] >= 1;
	}
	
	public void SetPos (int gx, int gy) {
		b.gx = gx;
		b.gy = gy;
		b.JumpToPos();
	}
	
	public void SetLeft () { b.SetLeft(); }
	public void SetRight () { b.SetRight(); }
	public void SetUp () { b.SetUp(); }
	public void SetDown () { b.SetDown(); }
	
	void Awake () {
		b = gameObject.GetComponent<Block>();
	}
	
	// Use this for initialization
	void Start () {
		// Square shapes such as 1x1 or 2x2 never rotate.
		rotationLocked = (GetShapeWidth() == GetShapeHeight());
		if(isGhost) transform.position = new Vector3(transform.position.x, transform.position.y, 0.001f);
		
		if(isItem) {
			UpdateItem();
		}
		else {
			UpdateBlocks();
		}
	}
	
	public void InitItem (int tileID) {
		this.tileID = tileID;
	}
	
	public void Rotate () {
		if(!rotationLocked) {
			shape = MathUtils.Rotate2DArray(shape);
			
			// Keeps four-long pieces roughly in place: turning upright shifts by (+1, -2) and
			// turning flat by (-1, +2), so two turns return to the start cell.
			if(GetShapeHeight() == 4) {
				b.gx += 1;
				b.gy -= 2;
				b.JumpToPos();
			}
			else if(GetShapeWidth() == 4) {
				b.gx -= 1;
				b.gy += 2;
				b.JumpToPos();
			}
			
			UpdateBlocks();
		}
	}
	
	public void UpdateItem () {
		Block itemBlock = Item.Create(tileID, 0, 0, gameObject, false);
		itemBlock.isDropping = true;
		itemBlock.GetComponent<Item>().isGhost = isGhost;
	}
	
	public void StartBlinking () {
		StartCoroutine("BlinkBlock");
	}
	
	public void Secured () {
		secured = true;
		// Started and stopped by name so this call can end the blink loop.
		StopCoroutine("BlinkBlock");
		gameObject.SetAlpha(1);
		BlockField.I.waitingForSecureInsertion = false;
	}
	
	IEnumerator BlinkBlock () {
		while(true) {
			GameObject go = gameObject;
			go.renderer.enabled = !go.renderer.enabled;
			// Alpha follows the toggled renderer state: 1 while shown, 0.4 while hidden.
			go.SetAlpha((go.renderer.enabled) ? 1 : 0.4f);
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public void UpdateBlocks () {
		// Removes old cell children back to front; Unity destroys them at frame end, so they
		// briefly coexist with the new ones.
		for (int i=transform.childCount-1; i>=0; i--) {
			Destroy(transform.GetChild(i).gameObject);
		}
		
		int variation = 0;
		for (int i = 0; i < GetShapeWidth(); i++) {
			for (int j = 0; j < GetShapeHeight(); j++) {
				if(shape[i][j] >= 1) {
					variation = GetVariationFromShape(shape[i][j]);
					// One child per filled cell at local cell (i, j), with variation and shade
					// decoded from the cell value.
					Block b = TerrainBlock.Create (type, tileID, i, j, gameObject, true);
					b.isDropping = true;
					b.variations = variation;
					b.shade = GetShadeFromShape(shape[i][j]);
					b.GetComponent<TerrainBlock>().isGhost = isGhost;
					b.GetComponent<TerrainBlock>().forceAlpha = true;
				}
			}
		}
	}
}
