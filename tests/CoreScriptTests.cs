/*
 * Runs GameScene in TRAINING through the Play harness. The first test adds a probe CoreScript at
 * run time and checks when its handlers run and which shared fields it sees. The other tests drive
 * speech bubbles with ScriptUtils, advancing time or pressing Action, then read BubbleFinished and
 * the shown text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scripts' base and their speech bubbles: CoreScript's handlers, the bubble
/// rules of ScriptUtils on the GameScene's SpeechBubble objects.
/// </summary>
public class CoreScriptTests {

	/// <summary>A level script that notes when its handlers run and what it found by then.</summary>
	class ProbeScript : CoreScript {
		public List<string> calls = new List<string>();
		public override void AwakeHandler() {
			calls.Add("awake");
		}
		public override void StartHandler() {
			// The bubble names and the player check show that these fields are already filled when
			// StartHandler runs.
			calls.Add("start " + speechBubble1.name + " " + speechBubbleComputer.name + " " + (player != null));
		}
		public override void UpdateHandler() {
			// Only the first Update is recorded, so the expected list does not depend on how many
			// frames pass.
			if (!calls.Contains("update")) {
				calls.Add("update");
			}
		}
	}

	[Fact]
	public void HandlersRunInOrderWithTheSharedFieldsFound() {
		Play play = Play.InLevel(MAP_ID.TRAINING, 0.5f);
		// Before the probe is added, the singleton is the map's own script.
		Assert.IsType<Training>(CoreScript.I);
		// added at run time as BlockLevel adds the map's script
		ProbeScript probe = (ProbeScript)BlockLevel.BL.gameObject.AddComponent(typeof(ProbeScript));
		// The newest script becomes CoreScript.I. Its AwakeHandler has already run inside
		// AddComponent, while Start and the first Update come only with the next frame.
		Assert.Same(probe, CoreScript.I);
		Assert.Equal(new[] { "awake" }, probe.calls);
		play.Do("wait 0.1");
		Assert.Equal(new[] { "awake", "start SpeechBubble1 SpeechBubble3 True", "update" }, probe.calls);
	}

	[Fact]
	public void BubbleWaitsForActionOnlyWhenConfirmationIsRequired() {
		Play play = Play.InLevel(MAP_ID.TRAINING, 0.5f);
		GameObject bubble = GameObject.Find("SpeechBubble1");
		GameObject speaker = new GameObject("Speaker");
		// This form waits for confirmation: five seconds leave the bubble unfinished, and only
		// space finishes it.
		ScriptUtils.PrepareBubble(bubble, "Hello", GuiSpeechBubble.TipMode.LEFT, speaker);
		play.Do("wait 5");
		Assert.Contains("bubble SpeechBubble1: Hello", play.output.ToString());
		Assert.Contains("text=\"Hello\"", play.Show("SpeechBubble1"));
		Assert.False(ScriptUtils.BubbleFinished(bubble));
		play.Do("space");
		Assert.True(ScriptUtils.BubbleFinished(bubble));

		// The final false drops the confirmation, so the bubble finishes on its own somewhere
		// between 0.5 and 2.5 seconds.
		ScriptUtils.PrepareBubble(bubble, "Bye", GuiSpeechBubble.TipMode.LEFT, speaker, GuiSpeechBubble.Mode.WHITE, false);
		play.Do("wait 0.5");
		Assert.False(ScriptUtils.BubbleFinished(bubble));
		play.Do("wait 2");
		Assert.True(ScriptUtils.BubbleFinished(bubble));
		ScriptUtils.HideBubble(bubble);
		Assert.DoesNotContain("Bye", play.Show("SpeechBubble1"));
	}

	[Fact]
	public void ShortFormKeepsTheLastSpeakerAndConfirmation() {
		Play play = Play.InLevel(MAP_ID.TRAINING, 0.5f);
		Vector3 view = Camera.main.transform.position;
		GameObject left = new GameObject("Left");
		// The speakers stand 3 units left and right of the camera and 10 along z, so the bubble's
		// x shows which one it follows.
		left.transform.position = view + new Vector3(-3, 0, 10);
		GameObject right = new GameObject("Right");
		right.transform.position = view + new Vector3(3, 0, 10);
		GameObject bubble = GameObject.Find("SpeechBubble2");
		// InitBubble makes Left the speaker that the short form below uses.
		ScriptUtils.InitBubble(bubble, left);
		ScriptUtils.PrepareBubble(bubble, "one");
		play.Do("wait 0.1");
		Assert.True(bubble.transform.position.x < 0.5f);
		ScriptUtils.PrepareBubble(bubble, "two", GuiSpeechBubble.TipMode.RIGHT, right, GuiSpeechBubble.Mode.WHITE, false);
		// The short form keeps the speaker and the no-confirmation setting of the call before it
		// (Right and false, not Left), so the bubble moves right and finishes without a key.
		ScriptUtils.PrepareBubble(bubble, "three");
		play.Do("wait 0.1");
		Assert.True(bubble.transform.position.x > 0.5f);
		play.Do("wait 3");
		Assert.True(ScriptUtils.BubbleFinished(bubble));
	}
}
