using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An item block (beside Block; its tileID is the item id, a frame of the ITEMS sheet) that a
/// player's shot collects into the inventory bar. Items 1 (aim), 2 (ammo), 3 (armor) and 5
/// (speed) upgrade the gun they are later dropped on; every other item is a container: 4 holds
/// a TNT block (138) and 6 a block of tile 15, the pairs the safe shows by these item frames.
/// </summary>
public class Item : MonoBehaviour {

	public static List<GameObject> items = new List<GameObject>();

	public bool isGhost;
	public GOAL_TYPE goalType;

	public Block b;
	bool inGrid;

	/// <summary>
	/// inGrid is false for the preview inside a DropBlock: it is neither listed nor put into the
	/// grid. A level item takes the goal of its map cell.
	/// </summary>
	public static Block Create(int itemID, int gx, int gy, GameObject parent, bool inGrid = true) {
		GameObject go = new GameObject("Item", typeof(MeshFilter), typeof(MeshRenderer), typeof(Spritemap), typeof(Block), typeof(Item));
		go.transform.parent = parent.transform;

		Block b = go.GetComponent<Block>();
		b.isTerrain = false;
		b.tileID = itemID;
		b.type = BLOCK_TYPE.ITEM;
		b.spritemap.Initialize(ATLAS_ID.ITEMS);
		b.spritemap.SetFrameNum(itemID);
		b.SetPos(gx, gy);
		b.AdaptOldPos();

		Item item = go.GetComponent<Item>();
		item.b = b;
		item.inGrid = inGrid;

		if (inGrid) {
			items.Add(go);
			Cell c = BlockField.GetCell(gx, gy);
			if (c != null && c.itemInitObj != null) {
				item.goalType = c.itemInitObj.goalType;
			}
		}
		return b;
	}

	/// <summary>
	/// A dropped item takes its cell here, a frame after Create, when the block it came from has
	/// cleared the cell; from then on it falls with the pillowing like a block.
	/// </summary>
	void Start() {
		if (inGrid) {
			Cell c = BlockField.GetCell(b.gx, b.gy);
			if (c != null && (c.type == BLOCK_TYPE.NONE || c.type == BLOCK_TYPE.ITEM) && (c.block == null || c.block == gameObject)) {
				c.type = BLOCK_TYPE.ITEM;
				c.tileID = b.tileID;
				c.block = gameObject;
			}
		}
		if (isGhost) {
			gameObject.SetAlpha(TerrainBlock.GHOST_ALPHA);
		}
		gameObject.ApplyGlobalTint();
	}

	/// <summary>
	/// The item flies to the inventory bar: an upgrade as its item, a container as the block it
	/// holds (which tells the level script at once). A collected goal item of goal PRIMARY ends
	/// the level.
	/// </summary>
	public static void CollectAndRemoveItem(Item item) {
		int id = item.b.tileID;
		int tileID = GetContainedTileID(id);

		if (tileID > 0) {
			ItemBar.INVENTAR.AddBlockWithAni(BlockLevel.GetTypeInfo(tileID).type, tileID, new int[][] { new int[] { 1 } }, item.gameObject);
			NoticeItem(ITEM.CONTAINER);
		} else {
			ItemBar.INVENTAR.AddItemWithAni(id, item.gameObject);
		}
		SoundManager.I.PlaySound(SOUND_ID.Collect, SOUND_ID.Collect_vol);

		if (item.goalType == GOAL_TYPE.PRIMARY) {
			EndLevel();
		}
		item.Remove();
	}

	/// <summary>
	/// Saves the reached map and returns to the world map after a fade, as the scripted levels end.
	/// </summary>
	static void EndLevel() {
		InputGame.I.StopInput();
		SaveGame.SG.SaveCurrentMap();
		CameraFade.StartAlphaFade(Color.black, false, 2f, 0f, () => {
			Application.LoadLevel("WorldmapScene");
		});
	}

	/// <summary>
	/// The item a destroyed tile drops (by the chance of TerrainBlock.GetChanceFromTileID), or 0.
	/// </summary>
	public static int GetBlockToItemID(int tileID) {
		switch (tileID) {
		case 15: return 6;
		case 22: return 2;
		case 23: return 3;
		case 65: return 1;
		case 68: return 5;
		}
		return 0;
	}

	/// <summary>
	/// The tile of the block a container holds, or 0 for an upgrade item.
	/// </summary>
	public static int GetContainedTileID(int itemID) {
		switch (itemID) {
		case 4: return 138;
		case 6: return 15;
		}
		return 0;
	}

	public static ITEM GetItemType(int itemID) {
		switch (itemID) {
		case 1: return ITEM.AIM;
		case 2: return ITEM.AMMO;
		case 3: return ITEM.ARMOR;
		case 5: return ITEM.SPEED;
		}
		return ITEM.CONTAINER;
	}

	/// <summary>
	/// Previews on g what the item would do while the falling item is over it, or shows the
	/// Incompatible sign when g cannot take it (then false).
	/// </summary>
	public static bool ShowUpgrade(int itemID, Gun g) {
		bool ok = false;
		switch (GetItemType(itemID)) {
		case ITEM.AMMO: ok = g.ShowAmmoUpgrade(); break;
		case ITEM.ARMOR: ok = g.ShowArmorUpgrade(); break;
		case ITEM.AIM: ok = g.ShowAimUpgrade(); break;
		case ITEM.SPEED:
			ok = g.allowUpgrades;
			if (ok) g.ShowSpeedUpgrade();
			break;
		}
		if (!ok) {
			g.ShowIncompatibleUpgrade();
		}
		return ok;
	}

	public static void StopUpgrade(int itemID, Gun g) {
		switch (GetItemType(itemID)) {
		case ITEM.AMMO: g.StopAmmoUpgrade(); break;
		case ITEM.ARMOR: g.StopArmorUpgrade(); break;
		case ITEM.AIM: g.StopAimUpgrade(); break;
		case ITEM.SPEED: g.StopSpeedUpgrade(); break;
		}
		g.StopIncompatibleUpgrade();
	}

	/// <summary>
	/// Applies the item dropped on g and tells the level script; false when g cannot take it.
	/// </summary>
	public static bool Upgrade(int itemID, Gun g) {
		bool ok = false;
		if (g.allowUpgrades) {
			ITEM type = GetItemType(itemID);
			switch (type) {
			case ITEM.AMMO: ok = g.AddPower(1); break;
			case ITEM.ARMOR: ok = g.AddArmor(1); break;
			case ITEM.AIM:
				ok = g.UpgradeAim();
				g.DrawTrajectory();
				break;
			case ITEM.SPEED:
				ok = true;
				g.InitSpeedUp();
				break;
			}
			if (ok) {
				SoundManager.I.PlaySound(SOUND_ID.Upgrade, SOUND_ID.Upgrade_vol);
				NoticeItem(type);
			}
		}
		return ok;
	}

	static void NoticeItem(ITEM type) {
		if (CoreScript.I != null) {
			CoreScript.I.NoticeCollectItem(type);
		}
	}

	/// <summary>
	/// The item object at the cell, or null.
	/// </summary>
	public static GameObject PickItemAt(int gx, int gy) {
		for (int i = 0; i < items.Count; i++) {
			GameObject go = items[i];
			if (go != null) {
				Block b = go.GetComponent<Block>();
				if (b.gx == gx && b.gy == gy) {
					return go;
				}
			}
		}
		return null;
	}

	public void Remove() {
		items.Remove(gameObject);
		if (inGrid) {
			Cell c = BlockField.GetCell(b.gx, b.gy);
			if (c != null && c.block == gameObject) {
				c.Clear();
			}
		}
		Destroy(gameObject);
	}
}
