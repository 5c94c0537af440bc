/*
 * Checks what loading a level builds: GRASSLAND's scene, camera, guns, sprites, music and fog. It
 * also checks the XMLParser's path syntax on a small map string, GRASSLAND's grid after parsing,
 * and a map without MapBG reached by reloading GameScene.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Loading a level: the map files, the parser's paths, the grid and what is built from it.
/// </summary>
public class LevelTests {

	[Fact]
	public void GrasslandLoads() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND, 0.1f);
		Assert.Contains("scene GameScene", play.output.ToString());
		Vector3 start = Camera.main.transform.position;
		play.Do("wait 5");
		// Within five seconds the camera moves from its starting point to BlockLevel.cameraPos.
		// Assert.Equal compares the components exactly.
		Assert.Equal(BlockLevel.cameraPos, Camera.main.transform.position);
		Assert.NotEqual(BlockLevel.cameraPos, start);
		Assert.Contains("block=28,6", play.Show("Block"));	// the TNT
		string all = play.Show();
		Assert.Contains("gun=Player hp=3", all);
		Assert.Contains("gun=Enemy2 hp=2", all);
		Assert.Contains("sprite=MINIMAP_CLOUDS/2", all);
		Assert.Contains("sprite=SUN/1", all);
		AudioClip day = SoundManager.SM.GetMusicClip(MUSIC_ID.DAY);
		Assert.Contains(SoundManager.SM.GetComponents<AudioSource>(), s => s.clip == day && s.isPlaying);
		// The fog colour must equal the current theme's exactly.
		Assert.Equal(GameManager.GetCurrentTheme().fog, RenderSettings.fogColor);
	}

	[Fact]
	public void ParserPaths() {
		XMLNode xml = new XMLParser().Parse("<map w=\"2\"><layer name=\"a\"/><layer name=\"b\"/><layer name=\"c\"/><layer name=\"Map\"/></map>");
		// Paths step with >: a node name, then a 0-based index among nodes of that name, then @
		// for an attribute.
		Assert.Equal("Map", xml.GetValue("map>0>layer>3>@name"));
		Assert.Equal("2", xml.GetValue("map>0>@w"));
		// An index past the last node or a missing attribute gives null rather than throwing.
		Assert.Null(xml.GetValue("map>0>layer>4>@name"));
		Assert.Null(xml.GetValue("map>0>@height"));
		Assert.Equal(4, xml.GetNodeList("map>0>layer").Count);
		// A node name that does not occur gives null, not an empty list.
		Assert.Null(xml.GetNodeList("map>0>objectgroup"));
	}

	[Fact]
	public void GrasslandGrid() {
		Play.InLevel(MAP_ID.GRASSLAND);
		// gun cells are empty again once their characters stand there
		Assert.Equal(BLOCK_TYPE.EMPTY, BlockLevel.grid[7, 6].type);
		Assert.Equal(BLOCK_TYPE.EMPTY, BlockLevel.grid[33, 7].type);
		// The gun itself is still found at 7,6 through GunUtils.
		Assert.NotNull(GunUtils.I.PickGunAt(7, 6));
		// gids 256..320 are items gid-256
		Assert.Equal(BLOCK_TYPE.ITEM, BlockLevel.grid[10, 6].type);
		// This item has tile 2, so its gid is 258.
		Assert.Equal(2, BlockLevel.grid[10, 6].tileID);
		Assert.Equal(55, BlockLevel.grid[38, 7].tileID);
		Assert.Equal(GOAL_TYPE.PRIMARY, Item.PickItemAt(38, 7).GetComponent<Item>().goalType);
		// MapBG gid 325 is background tile 5
		Assert.Equal(5, BlockLevel.gridBG[14, 1].tileID);
		// Background blocks carry isBG.
		Assert.True(BlockLevel.gridBG[14, 1].block.GetComponent<Block>().isBG);
	}

	[Fact]
	public void MapWithoutMapBGHasAnEmptyBackground() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		// Changing currentMap and reloading GameScene in the same Play starts TRAINING, which has
		// no MapBG layer.
		GameManager.GM.currentMap = MAP_ID.TRAINING;
		Application.LoadLevel("GameScene");
		play.Do("wait 1");
		Assert.Equal(BLOCK_TYPE.NONE, BlockLevel.gridBG[14, 1].type);
		Assert.DoesNotContain("sprite=TERRAIN_BG", play.Show());
	}
}
