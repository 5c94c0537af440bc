using System.Collections.Generic;

// Layout of a sprite sheet: frames of one size in a grid of columns from startX.
public class Atlas {

	public ATLAS_ID id;
	public int columns;
	public int startX;

	// The art is a blank placeholder, so every sheet has a plain uniform grid big enough for the
	// frame numbers its users set. Mirrored (left-facing) halves sit 128 pixels to the right.
	static Dictionary<ATLAS_ID, Atlas> atlases = new Dictionary<ATLAS_ID, Atlas>() {
		{ ATLAS_ID.GUNCHAR,              new Atlas(ATLAS_ID.GUNCHAR, 8) },
		{ ATLAS_ID.MECHANIC,             new Atlas(ATLAS_ID.MECHANIC, 8) },
		{ ATLAS_ID.GUNDIAN,              new Atlas(ATLAS_ID.GUNDIAN, 8) },
		{ ATLAS_ID.GUNDIAN_STONE,        new Atlas(ATLAS_ID.GUNDIAN_STONE, 8) },
		{ ATLAS_ID.GUNDIAN_DECO,         new Atlas(ATLAS_ID.GUNDIAN_DECO, 8) },
		{ ATLAS_ID.ARMOR,                new Atlas(ATLAS_ID.ARMOR, 8) },
		{ ATLAS_ID.POWER,                new Atlas(ATLAS_ID.POWER, 8) },
		{ ATLAS_ID.BIRD,                 new Atlas(ATLAS_ID.BIRD, 4) },
		{ ATLAS_ID.BIRD_FLY,             new Atlas(ATLAS_ID.BIRD_FLY, 4) },
		{ ATLAS_ID.OWL,                  new Atlas(ATLAS_ID.OWL, 3) },
		{ ATLAS_ID.OWL_FLY,              new Atlas(ATLAS_ID.OWL_FLY, 3) },
		{ ATLAS_ID.WUTZI,                new Atlas(ATLAS_ID.WUTZI, 8) },
		{ ATLAS_ID.CLEANBOT,             new Atlas(ATLAS_ID.CLEANBOT, 8) },
		{ ATLAS_ID.BOARDCOMPUTER,        new Atlas(ATLAS_ID.BOARDCOMPUTER, 8) },
		{ ATLAS_ID.BOARDCOMPUTER_MOBILE, new Atlas(ATLAS_ID.BOARDCOMPUTER_MOBILE, 4) },
		{ ATLAS_ID.BULLETS,              new Atlas(ATLAS_ID.BULLETS, 4) },
		{ ATLAS_ID.DAMAGE,               new Atlas(ATLAS_ID.DAMAGE, 8) },
		{ ATLAS_ID.DECO,                 new Atlas(ATLAS_ID.DECO, 12) },
		{ ATLAS_ID.TOPDECO,              new Atlas(ATLAS_ID.TOPDECO, 12) },
		{ ATLAS_ID.TOPDECO_SPECIAL,      new Atlas(ATLAS_ID.TOPDECO_SPECIAL, 8) },
		{ ATLAS_ID.DECO_TREE,            new Atlas(ATLAS_ID.DECO_TREE, 4) },
		{ ATLAS_ID.TERRAIN,              new Atlas(ATLAS_ID.TERRAIN, 16) },
		{ ATLAS_ID.TERRAIN_BG,           new Atlas(ATLAS_ID.TERRAIN_BG, 16) },
		{ ATLAS_ID.TERRAIN_MINI,         new Atlas(ATLAS_ID.TERRAIN_MINI, 16) },
		{ ATLAS_ID.SHIP_DAMAGE,          new Atlas(ATLAS_ID.SHIP_DAMAGE, 4) },
		{ ATLAS_ID.SHIP_FRONT,           new Atlas(ATLAS_ID.SHIP_FRONT, 1) },
		{ ATLAS_ID.SPACESHIP_LIGHT,      new Atlas(ATLAS_ID.SPACESHIP_LIGHT, 4) },
		{ ATLAS_ID.ITEMS,                new Atlas(ATLAS_ID.ITEMS, 8) },
		{ ATLAS_ID.ITEMBAR,              new Atlas(ATLAS_ID.ITEMBAR, 4) },
		{ ATLAS_ID.MINIMAP_CLOUDS,       new Atlas(ATLAS_ID.MINIMAP_CLOUDS, 4) },
		{ ATLAS_ID.MINIMAP_WIDE,         new Atlas(ATLAS_ID.MINIMAP_WIDE, 4) },
		{ ATLAS_ID.MOON,                 new Atlas(ATLAS_ID.MOON, 2) },
		{ ATLAS_ID.SUN,                  new Atlas(ATLAS_ID.SUN, 2) },
		{ ATLAS_ID.SUN_EYES,             new Atlas(ATLAS_ID.SUN_EYES, 2) },
		{ ATLAS_ID.TOPLIMIT,             new Atlas(ATLAS_ID.TOPLIMIT, 1) }
	};

	Atlas(ATLAS_ID id, int columns) {
		this.id = id;
		this.columns = columns;
	}

	// Returns a new copy, so the caller may change it (e.g. startX for the mirrored half).
	public static Atlas GetAtlas(ATLAS_ID id) {
		return (Atlas)atlases[id].MemberwiseClone();
	}
}
