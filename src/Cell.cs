/*
 * Holds the grid data of one cell: the type, tile id and GameObject of its occupant, scratch flags
 * for connectivity searches, and setup objects for a gun, block or item. The init classes below
 * only carry fields with default values.
 */
using UnityEngine;

public class Cell {
	public BLOCK_TYPE type;			// type of resident block
	public int tileID;				// spriteframe num of resident block (a int id used to reference the data of this tile)
	public bool tmpPending;			// temp store for find connection to level (visual connectors)
	public bool tmpVisited;
	public PILLOWED tmpPillowed;
	public GunInitObj gunInitObj;
	public BlockInitObj blockInitObj;
	public ItemInitObj itemInitObj;
	public GameObject block;		// reference to resident block

	public Cell() {
		Clear();
		tmpPillowed=PILLOWED.UNKNOWN;
		tmpVisited=false;
	}
	/// <summary>
	/// Resets only the occupant fields; scratch flags and setup objects stay as they are.
	/// </summary>
	public void Clear() {
		type = BLOCK_TYPE.NONE;
		tileID = -1;
		block = null;
	}
	/// <summary>
	/// Copies only the occupant fields, so both cells then refer to the same GameObject; flags and
	/// setup objects are not copied.
	/// </summary>
	public void CopyFrom(Cell other) {
		type = other.type;
		tileID = other.tileID;
		block = other.block;
	}
}

public class GunInitObj
{
	public CHAR_TYPE charType;
	public CHAR_SUBTYPE charSubType;
	public string label;
	public int hp;
	public int power;
	public int angleStart;
	public int angleEnd;
	public int fireRange;
	public bool holdOnActivation;
	public bool inPrison;
	public int loot = 1;
	public GunInitObj()
	{
		label="default";
		hp=1;
		power=1;
		angleStart=-1;
		angleEnd=6;
		inPrison=false;
		// Range defaults to Gun's shared FIRE_RANGE value.
		fireRange=Gun.FIRE_RANGE;
		holdOnActivation=false;
	}
}

public class BlockInitObj {
	public int          topDeco;
	public int          bottomDeco;
	public AnimalInitObj animal;
	public bool isFG;
	public int hp;
	public int damage;
	public BLOCK_TYPE   blockType;
	public BlockInitObj() {
		topDeco             = 0;
		bottomDeco          = 0;
		hp                  = 0;
		damage              = 0;
		blockType           = BLOCK_TYPE.NONE;
		// Each BlockInitObj gets its own AnimalInitObj, so animal is not null after construction.
		animal= new AnimalInitObj();
		isFG= false;
	}
}

public class AnimalInitObj
{
	public string id;
	public int dir;
	public int xOffset;
	public int yOffset;
	public AnimalInitObj()
	{
		dir=-1;
		xOffset=yOffset=0;
	}
}

public class ItemInitObj {
	public GOAL_TYPE goalType;
	public ItemInitObj() {
		goalType 			= GOAL_TYPE.NONE;
	}
}
