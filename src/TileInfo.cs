using UnityEngine;

// Properties of one tile id, read from Maps/tiles (BlockLevel.InitTileInfos).
public class TileInfo {
	public string name;
	public bool allowBottomTopping;
	public int deco;
	public int hp;
	public int shade;
	public bool topping;
	public BLOCK_TYPE type;
	public int variations;
	public Color colVar1, colVar2, colVar3;
	public RENDER_MODE trans;
}
