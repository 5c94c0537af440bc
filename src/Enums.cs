// The game's global enums.

// Type of a grid cell's block. The numbers are tiles.xml property 5 and the maps' 'blockType';
// NONE is 0 and EMPTY is the same value; Block.BLOCK_TYPE_COL_COUNT counts the 9 values.
public enum BLOCK_TYPE {
	NONE = 0,
	EMPTY = NONE,
	STANDARD = 1,
	STICKY = 2,
	SLIPPY = 3,
	FLOAT = 4,
	LIQUID = 5,
	TRANSIENT = 6,
	ITEM = 7,
	GUN = 8
}

// Sprite sheets (Atlas.GetAtlas). Every CHAR_SUBTYPE name is here too, GUNCHAR for plain gunners.
public enum ATLAS_ID {
	GUNCHAR,
	ARMOR,
	BIRD,
	BIRD_FLY,
	BOARDCOMPUTER,
	BOARDCOMPUTER_MOBILE,
	BULLETS,
	CLEANBOT,
	DAMAGE,
	DECO,
	DECO_TREE,
	GUNDIAN,
	GUNDIAN_DECO,
	GUNDIAN_STONE,
	ITEMBAR,
	ITEMS,
	MECHANIC,
	MINIMAP_CLOUDS,
	MINIMAP_WIDE,
	MOON,
	OWL,
	OWL_FLY,
	POWER,
	SHIP_DAMAGE,
	SHIP_FRONT,
	SPACESHIP_LIGHT,
	SUN,
	SUN_EYES,
	TERRAIN,
	TERRAIN_BG,
	TERRAIN_MINI,
	TOPDECO,
	TOPDECO_SPECIAL,
	TOPLIMIT,
	WUTZI
}

// Character component of a gun (map gids 13/16/48/64/80).
public enum CHAR_TYPE {
	GUNCHAR,
	GUNDIAN,
	DRONE,
	WUTZI,
	CLEANBOT
}

// Variant of a character (map property 'subType'); each name is also an ATLAS_ID name.
public enum CHAR_SUBTYPE {
	GUNCHAR = 0,
	MECHANIC,
	GUNDIAN_STONE
}

// What a gun does in its turn.
public enum CHAR_ACTION {
	OFF,
	FIRE,
	MOVE
}

// Decoration set of a level (map property 'decoType'), one BlockDeco.DECO row each, in row order.
public enum DECO_TYPE {
	NONE = 0,
	WOODLAND = 1,
	JUNGLE = 2,
	SNOW = 3,
	CAVE = 4,
	DARKFOREST = 5
}

// Body columns of a gunner's sprite rows 0/1 (Spritemap.SetFrame columns count from 1); 2..6 are the aiming poses.
public enum FRAME_BODY {
	OFF = 1,
	DEFAULT = 2,
	DAMAGED = 7
}

// Eye columns of sprite row 2: frames 17 (open), 18 (blink), 19 (off) with 8 columns.
public enum FRAME_EYES {
	DEFAULT = 1,
	BLINK = 2,
	OFF = 3,
	DAMAGED = 4,
	CARRY = 5,
	SWIM = 6
}

// Shoe columns of sprite rows 3 (front) and 4 (back).
public enum FRAME_SHOES {
	DEFAULT = 1,
	JUMP = 2,
	FALL = 3,
	SIT = 4,
	CARRY = 5
}

// Decoration worn by a gunner.
public enum FRAME_DECO {
	PLAYER,
	EARPHONES
}

// Goal of an item (map property 'goalType').
public enum GOAL_TYPE {
	NONE,
	PRIMARY
}

// Direction GunUtils.UpdateGunPos checks.
public enum GUN_UPDATE {
	UP,
	DOWN,
	BOTH
}

// Input buttons; the names are the project's input button names.
public enum INPUT {
	Left,
	Right,
	Up,
	Down,
	Action,
	Action2,
	Pause,
	Accelerate,
	FPS
}

// Kind of a collected item (CoreScript.NoticeCollectItem).
public enum ITEM {
	AMMO,
	ARMOR,
	AIM,
	SPEED,
	CONTAINER
}

// Depth layers of the play field (BlockField.GetLayer).
public enum LAYER {
	BACKGROUND,
	BLOCKBOTTOM,
	BLOCKFG,
	TOP,
	GRASS,
	GUN,
	GUNBG,
	ENEMY,
	TRAJECTORY,
	AIM,
	COMPUTER,
	FOREGROUND,
	WATER
}

// Levels; SPACE_SHIP is the first.
public enum MAP_ID {
	SPACE_SHIP,
	GRASSLAND,
	STONE_VILLAGE,
	TRAINING
}

// Phase of GameSim's round loop.
public enum MODE {
	MODE_NULL,
	MODE_WAIT,
	MODE_BLOCK_FALL,
	MODE_SET_BLOCKS,
	MODE_MOVE_GUNS,
	MODE_PROCESS_BULLETS,
	MODE_PROCESS_PILLOWING,
	MODE_NEXTROUND
}

// Support state of a cell while BlockPhysic solves it.
public enum PILLOWED {
	UNKNOWN,
	YES,
	NO
}

// Platform the game runs on.
public enum PLATFORM {
	PC,
	PS_VITA
}

// Screen aspect ratio.
public enum RATIO {
	R_4x3,
	R_3x2,
	R_16x10,
	R_16x9
}

// Kind of camera shake.
public enum SHAKE_TYPE {
	TWO_D
}

// Look of a level (Theme.themes index); Day is theme 0.
public enum THEME_ID {
	Day,
	Dawn,
	Night,
	DeepSpace
}

// How a tile is drawn (tiles.xml property 10); NONE is opaque.
public enum RENDER_MODE {
	NONE = 0,
	TRANSLUCENT = 1
}

// Frame numbers of the spaceship's tutorial display.
public enum TUT_FRAME {
	EMPTY = 1,
	SET,
	ROTATE,
	AIM
}

// Emoticon over a character.
public enum EMO_TYPE {
	SWEATDROP
}

// Side of a character where an emoticon shows.
public enum EMO_ALIGN {
	LEFT
}

// State of the game between scenes; NONE until someone sets it.
public enum GAME_STATE {
	NONE,
	MAP,
	WORLDMAP_INIT
}
