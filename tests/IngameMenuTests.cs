using UnityEngine;
using Xunit;

/// <summary>
/// The pause menu of GameScene (issue 4): escape opens it and pauses, its entries continue, leave
/// for the world map or the title, or quit.
/// </summary>
public class IngameMenuTests {

	/// <summary>Starts at the title, enters GRASSLAND and lets the intro flight end.</summary>
	static Play InLevel(bool demo = false) {
		Play play = new Play(demo);
		GameManager.GM.currentMap = MAP_ID.GRASSLAND;
		Application.LoadLevel("GameScene");
		play.Do("wait 5");
		return play;
	}

	[Fact]
	public void EscapePausesAndShowsTheEntries() {
		Play play = InLevel();
		Assert.Contains("scene GameScene", play.output.ToString());
		play.Do("escape");
		string menu = play.Show("IngameMenu/Container/");
		Assert.Contains("text=\"<CONTINUE>\"", menu);
		Assert.Contains("text=\"WORLD MAP\"", menu);
		Assert.Contains("text=\"MAIN MENU\"", menu);
		Assert.Contains("text=\"QUIT\"", menu);
		Assert.True(GameManager.GM.Pause);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ContinueResumes() {
		Play play = InLevel();
		play.Do("escape", "space");
		Assert.False(GameManager.GM.Pause);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("", play.Show("IngameMenu/Container/"));
	}

	[Fact]
	public void WorldMapFadesAndLoadsTheWorldMap() {
		Play play = InLevel();
		string output = play.Do("escape", "down", "space", "wait 0.5");
		Assert.DoesNotContain("scene WorldmapScene", output);
		Assert.Contains("scene WorldmapScene", play.Do("wait 1"));
	}

	[Fact]
	public void MainMenuLoadsTheTitle() {
		Play play = InLevel();
		Assert.Contains("scene TitleMenu", play.Do("escape", "down", "down", "space", "wait 1.5"));
	}

	[Fact]
	public void QuitEndsThePlayer() {
		Play play = InLevel();
		play.Do("escape", "up", "space");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void DemoMenuHasWorldmapWithTheFlyIn() {
		Play play = InLevel(true);
		play.Do("escape");
		string menu = play.Show("IngameMenu/Container/");
		Assert.Contains("text=\"<CONTINUE>\"", menu);
		Assert.Contains("text=\"WORLDMAP\"", menu);
		Assert.Contains("text=\"QUIT\"", menu);
		Assert.DoesNotContain("MAIN MENU", menu);
		Worldmap.showIntroFly = false;
		play.Do("down", "space");
		Assert.True(Worldmap.showIntroFly);
		Assert.Contains("scene WorldmapScene", play.Do("wait 2.5"));
	}
}
