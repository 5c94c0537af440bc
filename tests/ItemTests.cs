/*
 * Plays GRASSLAND and hits blocks directly through Block.Hit with the player's gun as shooter,
 * without flying bullets. The tests cover dropping and collecting an item, upgrades, a shaped
 * explosion and the goal item. Player looks the gun up by its label on every call.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Items, upgrades and TNT in GRASSLAND: blocks are hit with Block.Hit as a bullet of the
/// player hits them.
/// </summary>
public class ItemTests {

	static Gun Player() {
		return GunUtils.I.FindByLabel("Player");
	}

	[Fact]
	public void DestroyedBlockDropsAnItemThatAShotCollectsIntoTheInventory() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		int before = Item.items.Count;
		// Crates, ore, wood and trees drop an item by chance; they are shot until one does.
		for (int x = 0; x < BlockField.GetGridWidth() && Item.items.Count == before; x++) {
			for (int y = 1; y < BlockField.GetGridHeight() && Item.items.Count == before; y++) {
				Cell c = BlockField.GetCell(x, y);
				if (c.block != null && c.type != BLOCK_TYPE.ITEM && Item.GetBlockToItemID(c.tileID) > 0) {
					// Each hit deals 9 damage. A block that leaves the count unchanged lets the
					// scan move on to the next cell.
					BlockField.GetBlockFromCell(x, y).Hit(9, Player());
				}
			}
		}
		Assert.Equal(before + 1, Item.items.Count);
		Block item = Item.items.Last().GetComponent<Block>();
		play.Do("wait 0.1");
		// One frame later, the dropped item occupies its grid cell as ITEM.
		Assert.Equal(BLOCK_TYPE.ITEM, BlockField.GetCell(item.gx, item.gy).type);

		// A hit with the player's power collects the item. The cell is free at once, the inventory
		// entry arrives within a second, and nothing is left waiting.
		item.Hit(Player().GetPower(), Player());
		Assert.Null(Item.PickItemAt(item.gx, item.gy));
		Assert.Equal(BLOCK_TYPE.NONE, BlockField.GetCell(item.gx, item.gy).type);
		play.Do("wait 1");
		Assert.Single(ItemBar.INVENTAR.data);
		Assert.Equal(item.tileID, ItemBar.INVENTAR.data[0].tileID);
		Assert.Empty(ItemBar.objectsToWait);
	}

	[Fact]
	public void UpgradeItemRaisesTheGunsValuesOnlyWhereAllowed() {
		Play.InLevel(MAP_ID.GRASSLAND);
		Gun player = Player();
		int power = player.GetPower();
		int hp = player.GetHP();
		// Ids 2 and 3 raise the player's power and HP by one each.
		Assert.True(Item.Upgrade(2, player));
		Assert.True(Item.Upgrade(3, player));
		Assert.Equal(power + 1, player.GetPower());
		Assert.Equal(hp + 1, player.GetHP());

		Gun gundian = GunUtils.I.FindByLabel("Enemy2");
		// Enemy2 refuses item 2: ShowUpgrade puts an Incompatible sign under the gun, and Upgrade
		// fails as well.
		Assert.False(Item.ShowUpgrade(2, gundian));
		Assert.NotNull(gundian.GetComponentInChildren<Incompatible>());
		Assert.False(Item.Upgrade(2, gundian));
	}

	[Fact]
	public void TntDestroysItsShape() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		int tx = 0, ty = 0;
		for (int x = 0; x < BlockField.GetGridWidth(); x++) {
			for (int y = 0; y < BlockField.GetGridHeight(); y++) {
				// The scan keeps the last cell with tile 138; if there is none, 0,0 is used.
				if (BlockField.GetCell(x, y).tileID == 138) {
					tx = x;
					ty = y;
				}
			}
		}
		int[][] shape = Explosion.TNT_SHAPE;
		// The shape is centred on that cell. For a 5 by 5 shape at 28,6, the origin is 26,4.
		int ox = tx - shape.Length / 2, oy = ty - shape[0].Length / 2;

		BlockField.GetBlockFromCell(tx, ty).Hit(1, Player());
		play.Do("wait 3");
		for (int x = 0; x < shape.Length; x++) {
			for (int y = 0; y < shape[x].Length; y++) {
				// Only cells marked 1 must be empty; the shape's other cells are not checked.
				if (shape[x][y] == 1) {
					Assert.Equal(BLOCK_TYPE.NONE, BlockField.GetCell(ox + x, oy + y).type);
				}
			}
		}
	}

	[Fact]
	public void CollectingTheGoalItemSavesAndReturnsToTheWorldMap() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		// First throws if the level has no primary goal item.
		Block goal = Item.items.First(i => i.GetComponent<Item>().goalType == GOAL_TYPE.PRIMARY).GetComponent<Block>();
		goal.Hit(1, Player());
		// One hit on the goal item ends the level within three seconds and saves GRASSLAND as the
		// last map.
		Assert.Contains("scene WorldmapScene", play.Do("wait 3"));
		Assert.Equal(MAP_ID.GRASSLAND, SaveGame.SG.GetSaveGame().lastMap);
	}
}
