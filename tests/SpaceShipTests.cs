using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The spaceship level played from the title (demo) to the world map with scripted keys.
/// </summary>
public class SpaceShipTests {

	Play play;
	// Output read so far: each bubble is looked for after the one before.
	int seen;

	// Runs game time on until text is printed after what was already read.
	void WaitFor(string text) {
		for (int i = 0; i < 600 && play.output.ToString().IndexOf(text, seen) < 0; i++) {
			play.Do("wait 0.1");
		}
		int at = play.output.ToString().IndexOf(text, seen);
		Assert.True(at >= 0, "not shown: " + text);
		seen = at + text.Length;
	}

	// Waits for the bubble and confirms it with space.
	void Confirm(params string[] texts) {
		foreach (string text in texts) {
			WaitFor(text);
			play.Do("space");
		}
	}

	void WaitUntil(Func<bool> done) {
		for (int i = 0; i < 600 && !done(); i++) {
			play.Do("wait 0.1");
		}
		Assert.True(done());
	}

	// The falling piece is under the player's control.
	void WaitForPiece() {
		WaitUntil(() => BlockField.currentBlock != null && GameSim.I.mode == MODE.MODE_BLOCK_FALL && InputGame.I.inputEnabled);
	}

	// Each held step is one poll of the block input (0.1 s).
	void Move(string key, int cells) {
		for (int i = 0; i < cells; i++) {
			play.Do("hold " + key, "wait 0.083", "release " + key, "wait 0.083");
		}
	}

	// Space held drops the piece until it has landed and the text follows.
	void Drop(string text) {
		play.Do("hold space");
		WaitFor(text);
		play.Do("release space");
	}

	// The lowest angle, then up to angle id; each held step is one poll of the aim input (0.08 s).
	void Aim(int angleID) {
		play.Do("hold down", "wait 2", "release down");
		for (int i = 1; i < angleID; i++) {
			play.Do("hold up", "wait 0.067", "release up", "wait 0.067");
		}
		Assert.Equal(angleID, GunUtils.I.FindByLabel("Player").GetAngleID());
	}

	[Fact]
	public void TheLevelPlaysFromTheTitleToTheWorldmap() {
		play = new Play(true);
		play.Do("space");
		WaitFor("scene GameScene");
		WaitFor("Oink!");
		Confirm("Good morning, crew!", "Our cargo is floating", "What are your orders?", "let me think", "Tidy it up", "bring me my chips");
		WaitFor("Clean-up crew, follow me!");
		Confirm("Where did all those crates go?", "Get those items down here", "Me? Right now?", "Yes, you. Move!");
		WaitFor("Yes, sir...");
		Confirm("Something is in the way", "Build a bridge", "I am the board computer", "How do I place these blocks?", "Move the falling block", "Put it where the marker shows");

		// The two-cell piece: dropped where it falls, it is refused and starts again; into the
		// player's shaft at 9,8 it lifts him out.
		WaitForPiece();
		Drop("Not there! Try again.");
		Move("left", 10);
		Drop("Press UP to rotate the block.");
		Assert.True(GunUtils.I.FindByLabel("Player").GetGY() > 8);

		// The T, turned once, into the pit at 17,7.
		play.Do("wait 1.2", "space");
		WaitForPiece();
		play.Do("up");
		Move("left", 2);
		Drop("Well done!");
		play.Do("space");

		// One shot collects the armor at 13,9; each round's gun moves walk the player three steps
		// right (to 12,10, then 15,9, then 18,10). Dropped on him the armor upgrades him; a second
		// shot collects the ammo at 14,8, which follows in the next round.
		Confirm("what about those items up there?", "Aim with up and down", "Shoot our own cargo?");
		WaitFor("Trust me. Hit them!");
		Aim(6);
		play.Do("space");
		Confirm("Got it! Items make you stronger.", "Collected items wait in the bar", "Use an item to upgrade your gun.");
		WaitForPiece();
		Move("left", 7);
		Drop("Armor: you can take more hits.");
		Aim(3);
		play.Do("space");
		WaitForPiece();
		Move("left", 4);
		Drop("Ammo: your shots hit harder.");
		play.Do("space");
		Confirm("Hurry up, soldier!");

		// From 18,10 a shot that hits the hull is a miss and may be tried again; the shot at angle 12
		// over the drone sets off the TNT at 27,7: the hull breach.
		WaitFor("A drone broke loose!");
		Confirm("Shoot it down!", "Poor little drone...");
		Gun player = GunUtils.I.FindByLabel("Player");
		Assert.Equal(new Vector2(18, 10), new Vector2(player.GetGX(), player.GetGY()));
		Aim(15);
		play.Do("space");
		Confirm("You hit the ship, not the drone!");
		Aim(12);
		play.Do("space");
		Confirm("Careful, that was TNT!", "Hull breach!");
		Confirm("fill the gap with a block!");
		WaitForPiece();
		play.Do("up");
		Move("right", 7);
		Drop("You made it! The hole is closed.");
		play.Do("space");

		// The crash.
		Confirm("Where are my chips?", "They went through the door", "Give me back my chips!");
		WaitFor("My chips are sliding away!");
		Confirm("Gone! All gone!", "Free the chips", "who is flying the ship?", "The co-pilot");
		Confirm("We are going down!");
		WaitFor("Help! I'm stuck in the hole!");
		WaitFor("scene WorldmapScene");

		// The world map's fly-in: the camera comes from far away to its place.
		float start = Camera.main.transform.position.z;
		play.Do("wait 5");
		Assert.True(Camera.main.transform.position.z > start + 20);
	}
}
