/*
 * Drives the title scene through Play, which takes key names and commands such as hold, release,
 * wait and show, and returns text that the tests search for scene loads, label text and engine
 * calls. Each test starts from a new Play. Persistence is checked by building a second Play on the
 * first one's SaveDir, so only what was saved can carry over.
 */
using UnityEngine;
using Xunit;

public class TitleTests {

	[Fact]
	public void SpaceOpensMainMenuAndTheMarkWrapsAround() {
		Play p = new Play();
		Assert.Contains("text=\"<PRESS SPACE>\"", p.Show("Container/"));
		p.Do("space");
		Assert.Contains("text=\"<PLAY>\"", p.Show("Container/"));
		// PLAY is the first entry, so up wraps to EXIT, the last; two downs then pass PLAY and
		// stop on OPTIONS.
		p.Do("up");
		Assert.Contains("text=\"<EXIT>\"", p.Show("Container/"));
		p.Do("down", "down");
		Assert.Contains("text=\"<OPTIONS>\"", p.Show("Container/"));
	}

	[Fact]
	public void GuiCameraDrawsOverTheSceneClearingOnlyDepth() {
		new Play();
		// With only depth cleared, the GUI camera draws on top of what Main Camera rendered.
		Assert.Equal(CameraClearFlags.Depth, GameObject.Find("GUICam").camera.clearFlags);
		Assert.NotEqual(CameraClearFlags.Depth, GameObject.Find("Main Camera").camera.clearFlags);
	}

	[Fact]
	public void OptionsStayAfterANewStart() {
		Play p = new Play();
		// main menu, OPTIONS; MUSIC off; SOUND off; LANGUAGE next
		p.Do("space", "down", "space", "space", "down", "space", "down", "space");
		string shown = p.Show("Container/");
		Assert.Contains("AUS", shown);
		Assert.Contains("<SPRACHE: DEUTSCH>", shown);
		// The second Play shares the save directory, so MUSIK and TÖNE can only read AUS if the
		// options were saved.
		Play again = new Play(false, p.SaveDir);
		shown = again.Do("space", "down", "space", "show Container/");
		Assert.Contains("MUSIK: AUS", shown);
		Assert.Contains("TÖNE: AUS", shown);
		// LANGUAGE once more: back to the first language
		shown = again.Do("down", "down", "space", "show Container/");
		Assert.Contains("<LANGUAGE: ENGLISH>", shown);
	}

	[Fact]
	public void ResetGameResetsTheSaveAndBackReturns() {
		Play p = new Play();
		GameManager.GM.currentMap = MAP_ID.GRASSLAND;
		SaveGame.SG.SaveCurrentMap();
		// Sets up a save on GRASSLAND first, then opens OPTIONS and goes down three entries to the
		// reset, which must put lastMap back to SPACE_SHIP.
		p.Do("space", "down", "space", "down", "down", "down", "space");
		Assert.Equal(MAP_ID.SPACE_SHIP, SaveGame.SG.GetSaveGame().lastMap);
		p.Do("down", "space");
		Assert.Contains("text=\"<PLAY>\"", p.Show("Container/"));
	}

	[Fact]
	public void PlayLoadsTheWorldMap() {
		Play p = new Play();
		Assert.Contains("scene WorldmapScene", p.Do("space", "space", "wait 3"));
	}

	[Fact]
	public void DemoStartsTheSpaceshipLevel() {
		Play p = new Play(true);
		Assert.Contains("scene GameScene", p.Do("space", "wait 3"));
		Assert.Equal(MAP_ID.SPACE_SHIP, GameManager.GM.currentMap);
	}

	[Fact]
	public void ExitEndsThePlayer() {
		Play p = new Play();
		p.Do("space", "up", "space");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void DebugKeys() {
		Play p = new Play();
		Assert.Contains("Screen.SetResolution 960x600 windowed", p.Do("f"));
		Assert.Contains("fullscreen", p.Do("f"));
		p.Do("hold d");
		// Holding d runs time at a quarter speed, and releasing it brings back 1.
		Assert.Equal(0.25f, Time.timeScale);
		p.Do("release d", "f");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("text=", p.Show("GUIFPS"));
		// The FPS label stays empty until g is pressed, here after one second of frames.
		Assert.Contains("text=\"60 FPS\"", p.Do("wait 1", "g", "show GUIFPS"));
		p.Do("v");
		Assert.DoesNotContain("text=", p.Show("Container/"));
		// The first v hides the menu text; v again and c together produce a screenshot file.
		Assert.Contains("screenshot_", p.Do("v", "c"));
	}
}
