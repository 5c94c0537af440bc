/*
 * Opens GameScene in GRASSLAND and steers the pause menu with the key names Play.Do understands.
 * It checks the entries through Play.Show, the pause state, and the scenes Play reports loading.
 * The key sequences fix the entry positions: one down from Continue reaches the world map, two
 * reach the main menu, and one up reaches quit.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The pause menu of GameScene: escape opens it and pauses, its entries continue, leave
/// for the world map or the title, or quit.
/// </summary>
public class IngameMenuTests {

	[Fact]
	public void EscapePausesAndShowsTheEntries() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		Assert.Contains("scene GameScene", play.output.ToString());
		play.Do("escape");
		string menu = play.Show("IngameMenu/Container/");
		Assert.Contains("text=\"<CONTINUE>\"", menu);
		Assert.Contains("text=\"WORLD MAP\"", menu);
		Assert.Contains("text=\"MAIN MENU\"", menu);
		Assert.Contains("text=\"QUIT\"", menu);
		Assert.True(GameManager.GM.Pause);
		// Pausing stops game time entirely.
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ContinueResumes() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		play.Do("escape", "space");
		Assert.False(GameManager.GM.Pause);
		Assert.Equal(1f, Time.timeScale);
		// Once the menu is closed, its container shows nothing.
		Assert.Equal("", play.Show("IngameMenu/Container/"));
	}

	[Fact]
	public void WorldMapFadesAndLoadsTheWorldMap() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		string output = play.Do("escape", "down", "space", "wait 0.5");
		// The world map loads only after a fade: not within 0.5 seconds, but within 1.5.
		Assert.DoesNotContain("scene WorldmapScene", output);
		Assert.Contains("scene WorldmapScene", play.Do("wait 1"));
	}

	[Fact]
	public void MainMenuLoadsTheTitle() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		Assert.Contains("scene TitleMenu", play.Do("escape", "down", "down", "space", "wait 1.5"));
	}

	[Fact]
	public void QuitEndsThePlayer() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND);
		play.Do("escape", "up", "space");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void DemoMenuHasWorldmapWithTheFlyIn() {
		// The third argument gives the demo menu, whose world map entry is spelled WORLDMAP and
		// which has no main menu entry.
		Play play = Play.InLevel(MAP_ID.GRASSLAND, 5f, true);
		play.Do("escape");
		string menu = play.Show("IngameMenu/Container/");
		Assert.Contains("text=\"<CONTINUE>\"", menu);
		Assert.Contains("text=\"WORLDMAP\"", menu);
		Assert.Contains("text=\"QUIT\"", menu);
		Assert.DoesNotContain("MAIN MENU", menu);
		// The flag is cleared first, so reading true afterwards proves the entry set it.
		Worldmap.showIntroFly = false;
		play.Do("down", "space");
		Assert.True(Worldmap.showIntroFly);
		Assert.Contains("scene WorldmapScene", play.Do("wait 2.5"));
	}
}
