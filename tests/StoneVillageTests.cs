using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scripts StoneVillage and Training, entered from the world map as a player does.
/// </summary>
public class StoneVillageTests {

	/// <summary>Title, world map, the arrows to a map and space; returns once its GameScene is built.</summary>
	static Play Enter(params string[] arrows) {
		Play play = Play.OnWorldmap();
		play.Do(arrows);
		string log = play.Do("space");
		for (int i = 0; i < 30 && !log.Contains("scene GameScene"); i++) {
			log += play.Do("wait 0.1");
		}
		Assert.Contains("scene GameScene", log);
		return play;
	}

	/// <summary>
	/// Plays on as a player would until the log holds `until`: confirms the bubbles, stores a piece in
	/// the safe and takes it back when told, drops each piece at the window's left edge and secures it,
	/// and in the gun part steps the angle up until the aim marker sits on an enemy or one of the
	/// targets (otherwise it holds the shot). Returns what was printed.
	/// </summary>
	static string PlayOn(Play play, string until, params string[] targets) {
		string log = "";
		bool stored = false, taken = false;
		for (int i = 0; i < 600 && !log.Contains(until); i++) {
			bool falling = GameSim.I.mode == MODE.MODE_BLOCK_FALL && BlockField.currentBlock != null;
			if (log.Contains("Press X") && !stored && falling) {
				stored = true;
				log += play.Do("x", "wait 1");
			} else if (log.Contains("number key") && !taken) {
				taken = true;
				log += play.Do("1", "wait 1");
			} else if (falling) {
				log += play.Do("hold left", "wait 2.5", "release left", "hold space", "wait 2", "release space");
				log += BlockField.I.waitingForSecureInsertion ? play.Do("space") : "";
			} else if (GameSim.I.mode == MODE.MODE_WAIT && GameSim.I.nextMode == MODE.MODE_WAIT && BlockField.I.objectsToWait.Count == 0) {
				play.Do("hold down", "wait 2", "release down");
				bool target = false;
				for (int a = 1; a < 22 && !target; a++) {
					string aim = play.Show("Aim");
					target = aim.Contains("AIM/5") || aim.Contains("AIM/6") || targets.Any(t => aim.Contains("pos=(" + t));
					if (!target) {
						play.Do("hold up", "wait 0.0667", "release up");	// one step: the angle input polls every 5 frames
					}
				}
				log += play.Do(target || InputGame.I.action2Locked ? "space" : "x", "wait 0.5");
			} else {
				log += play.Do("space", "wait 0.5");
			}
		}
		return log;
	}

	static void AssertInOrder(string log, params string[] lines) {
		int at = 0;
		foreach (string line in lines) {
			at = log.IndexOf(line, at);
			Assert.True(at >= 0, line + "\n" + log);
		}
	}

	[Fact]
	public void VillageRunsFromTheComputersTutorialsToTheOwlTakingWutzi() {
		Play play = Enter("right", "right");
		// the aim marker sits half a cell up left of a block: the TNT at 38,8, the rock under the captain at 87,17
		string log = PlayOn(play, "scene WorldmapScene", "37.5, 8.5", "86.5, 17.5");
		AssertInOrder(log, "Hello again!", "See the safe", "Well done!", "It's Wutzi!", "My drone will bring you some TNT.",
			"TNT? Great idea!", "Hold the block still", "Who are you?", "Stop! This is our village!", "There is the captain!",
			"Free the captain", "Ouch! Where am I?", "The owl took Wutzi!", "scene WorldmapScene");
	}

	[Fact]
	public void WutziLeftInHisCaveIsLostAndTheVillageStartsAgain() {
		Play play = Enter("right", "right");
		string log = PlayOn(play, "Wutzi is lost!");
		AssertInOrder(log + play.Do("space", "wait 2"), "It's Wutzi!", "Wutzi is lost! Let's try again.", "scene GameScene");
		Assert.True(GameManager.GM.restarted);
	}

	[Fact]
	public void TrainingStartsAfterASecondWithTwoSwarmsAndTheItemKeys() {
		Play play = Enter("right", "down");
		play.Do("wait 0.8");
		string hidden = play.Show("ItemBarInventar");
		play.Do("wait 0.4");
		Assert.NotEqual(hidden, play.Show("ItemBarInventar"));	// the bars come in as the level starts
		Assert.Empty(play.Show("Bird"));
		play.Do("wait 2");
		Assert.Equal(40, play.Show("BlockField/Bird").Split('\n').Count(l => l.Contains("BIRD_FLY")));
		play.Do("t", "z", "wait 1");
		string bar = play.Show("ItemBarInventar/ItemBarBlock");
		Assert.Contains("sprite=ITEMS/4", bar);
		Assert.Contains("sprite=ITEMS/17", bar);
	}
}
