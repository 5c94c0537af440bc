/*
 * Each test starts from Play.OnWorldmap and reads the scene path of Marker to see which map is
 * selected. Persistence is checked by opening a second world map on the first one's SaveDir.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The world map, reached from the title's PLAY, its selection, entering a map and its
/// pause menu.
/// </summary>
public class WorldmapTests {

	[Fact]
	public void ArrowsMoveTheMarkerAlongTheNeighbours() {
		Play play = Play.OnWorldmap();
		Assert.Contains("Worldmap/SpaceShip/Marker", play.Show("Marker"));
		// Right then down leads from SpaceShip, through one of its neighbours, to Training.
		play.Do("right", "down");
		Assert.Contains("Worldmap/Training/Marker", play.Show("Marker"));
	}

	[Fact]
	public void NoMoveWhereASideHasNoNeighbour() {
		Play play = Play.OnWorldmap();
		// SpaceShip has no neighbour to its left, above or below, so all three keys leave the
		// marker in place.
		play.Do("left", "up", "down");
		Assert.Contains("Worldmap/SpaceShip/Marker", play.Show("Marker"));
	}

	[Fact]
	public void SpaceEntersTheSelectedMapAndTheSaveKeepsIt() {
		Play play = Play.OnWorldmap();
		Assert.Contains("scene GameScene", play.Do("right", "space", "wait 2"));
		Assert.Equal(MAP_ID.GRASSLAND, GameManager.GM.currentMap);
		Play again = Play.OnWorldmap(play.SaveDir);
		Assert.Contains("Worldmap/Grassland/Marker", again.Show("Marker"));
	}

	[Fact]
	public void PauseMenuTakesTheArrowsAndContinueCloses() {
		Play play = Play.OnWorldmap();
		// While the pause menu is open, the arrows move its mark, not the map marker.
		play.Do("escape", "right", "down");
		Assert.Contains("Worldmap/SpaceShip/Marker", play.Show("Marker"));
		Assert.Contains("text=\"<MAIN MENU>\"", play.Show("Container"));
		play.Do("up", "space");
		// Once the pause menu is closed, Container shows no text, and the arrows move the marker
		// again.
		Assert.Equal("", play.Show("Container"));
		play.Do("right");
		Assert.Contains("Worldmap/Grassland/Marker", play.Show("Marker"));
	}

	[Fact]
	public void MainMenuLoadsTheTitle() {
		Play play = Play.OnWorldmap();
		Assert.Contains("scene TitleMenu", play.Do("escape", "down", "space", "wait 2"));
	}

	[Fact]
	public void QuitEndsThePlayer() {
		Play play = Play.OnWorldmap();
		// The second down from the first entry reaches the quit entry.
		play.Do("escape", "down", "down", "space");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void DebugKeysTurnTheGlobeAndMoveTheCamera() {
		Play play = Play.OnWorldmap();
		string marker = play.Show("Marker");
		string camera = play.Show("Main Camera");
		// Holding q turns the globe, which moves the marker; holding e moves the camera instead.
		play.Do("hold q", "wait 1", "release q");
		Assert.NotEqual(marker, play.Show("Marker"));
		play.Do("hold e", "wait 1", "release e");
		Assert.NotEqual(camera, play.Show("Main Camera"));
	}
}
