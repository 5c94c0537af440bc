/*
 * Runs the scripted opening tutorial and cutscene on board the ship, then loads the world map
 * scene. AwakeHandler stores the instance in the static I, places the camera and starts the intro
 * sound. StartHandler looks up crew, drones and speech bubbles by label or name, builds the camera
 * checkpoints and sets input and item-bar locks, then starts NewTutorialCoroutine. That coroutine
 * runs the whole story in one sequence: it switches GameSim modes, shows speech bubbles, and waits
 * on bubble completion, actor grid positions, GameSim modes and the flags that the observer
 * methods set. The helper coroutines and the iTween callback chain only animate objects and change
 * no story state.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SpaceShip : CoreScript
{
	/// <summary>
	/// Handle to the running instance, set in AwakeHandler. NoticeCollectItem reaches the
	/// computer's speech bubble through it, so AwakeHandler must have run before any item notice
	/// arrives.
	/// </summary>
	static SpaceShip I;
	/// <summary>
	/// When true, StartHandler skips the opening camera flight, and the story coroutine jumps
	/// straight to the NextTutStepPartB label after placing the actors by hand.
	/// </summary>
	static bool debugShortcut;
	bool cockpitOpen;
	/// <summary>
	/// Duration in seconds of every fade of the ship's foreground layers (cockpit, cabin, cargo).
	/// The coroutine waits this long, once plus 0.1s, so a layer finishes fading before the story
	/// goes on.
	/// </summary>
	float shipFadeTime = 0.3f;
	static float walkTime = 0.008f;
	static float offset = 0.05f;
	/// <summary>
	/// NoticeCollectItem decrements it on every call, and the bubble needs confirmation only on the
	/// call that brings it to exactly zero. The item-upgrade wait loop runs while it is above zero.
	/// It is static, so it keeps its value if another instance runs later.
	/// </summary>
	static int noticed = 2; // needed to talk mulit times, because actions are grouped by computer
	/// <summary>
	/// One-shot flags, one per item type, so each item tip is prepared once. Being static, they are
	/// not reset when a new SpaceShip instance starts.
	/// </summary>
	static bool noticeAmmo, noticeArmor, noticeAim, noticeSpeed;
	GameObject preAlphaText;
	GameObject pressSpaceBar;
	Gunchar rookie;
	Drone drone;
	Gun drone1, drone2, drone3;
	/// <summary>
	/// Translucent guide block showing where the player should place or rotate a piece. Blink reads
	/// it every half second, so it must be created before StartCoroutine("Blink") and destroyed
	/// only after StopCoroutine("Blink").
	/// </summary>
	Block ghostBlock;
	/// <summary>
	/// The coroutine uses m1 for its current on-screen marker and destroys and nulls it before
	/// creating the next one.
	/// </summary>
	GameObject m1, m2, m3, m4;
	GameObject spaceship;
	/// <summary>
	/// Progress of ShowIntroFly. It runs from 0 to just over 1, and the loop ends on the first
	/// frame it passes 1.
	/// </summary>
	public float camAnimPer;
	/// <summary>
	/// Set once the captain's first bubble is confirmed. After that, HandlePressSpaceBarAni slides
	/// the hint left on every tick until it leaves the screen.
	/// </summary>
	bool spaceBarPressed = false;
	bool blinkSwitch;
	/// <summary>
	/// Set by FlagBlockFailed. Each wait loop clears it as soon as it reads it, so one failure
	/// produces one failure message.
	/// </summary>
	bool flagBlockFailed;
	/// <summary>
	/// Set by FlagBlockSuccess. It is cleared just before the item-upgrade loop, so only successes
	/// during that loop are counted.
	/// </summary>
	bool flagBlockSuccess;
	/// <summary>
	/// Tile ID reported by BlockHitMessage. It is reset to 0 before the drone shot, so the wait
	/// loop holds until a nonzero ID arrives.
	/// </summary>
	int blockHitTileID;
	float boost = 60f;
	/// <summary>
	/// Speed in world units per second at which ShowIntroFly advances its raw position before
	/// easing. It is multiplied by the caller's camSpeedFac.
	/// </summary>
	public float camSpeed = 2f;
	/// <summary>
	/// Grid x of the hull hole. MoveToEdge aims at hole-3 (25), MoveToNextEdge at hole-5 (23),
	/// MoveToHole at hole (28) or hole-2 (26), and the thrown chip slides to hole+1 (29).
	/// </summary>
	int hole = 28;

	//-----------------
	// Ship Custom API
	//-----------------
	static private void ChangeMainCameraX ( float x ) {
		// Replaces only the x coordinate and keeps the camera's current y and z, so it pans
		// sideways along the ship.
		Camera.main.transform.position = new Vector3(x,Camera.main.transform.position.y,Camera.main.transform.position.z);
	}

	//------------------
	// SpaceShip Observer
	//------------------
	public override void NoticeCollectItem(ITEM item) {
		// Pre-decrements noticed and then compares it with zero. Starting from 2, the first notice
		// leaves 1 (no confirmation needed), the second leaves 0 (confirmation needed), and later
		// notices go negative (no confirmation needed again).
		I.speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = (--noticed)==0;
		// The computer starts speaking on every item notice, even when the switch below prepares
		// no new tip because that type was already explained.
		BoardComputer.I.StartSpeaking(10);

		// AMMO, ARMOR, AIM and SPEED show their tip only the first time, guarded by the static
		// flags. CONTAINER shows its tip every time. Any other item value prepares no bubble but
		// has still decremented noticed above.
		switch (item) {
			case ITEM.AMMO:
				if (!noticeAmmo) {
					noticeAmmo = true;
					ScriptUtils.PrepareBubble(I.speechBubbleComputer,MsgUtils.I.Msg("computer.tip.item.ammo"));
				}
				break;
			case ITEM.ARMOR:
				if (!noticeArmor) {
					noticeArmor = true;
					ScriptUtils.PrepareBubble(I.speechBubbleComputer,MsgUtils.I.Msg("computer.tip.item.armor"));
				}
				break;
			case ITEM.AIM:
				if (!noticeAim) {
					noticeAim = true;
					ScriptUtils.PrepareBubble(I.speechBubbleComputer,MsgUtils.I.Msg("computer.tip.item.aim"));
				}
				break;
			case ITEM.SPEED:
				if (!noticeSpeed) {
					noticeSpeed = true;
					ScriptUtils.PrepareBubble(I.speechBubbleComputer,MsgUtils.I.Msg("computer.tip.item.speed"));
				}
				break;
			case ITEM.CONTAINER:
				ScriptUtils.PrepareBubble(I.speechBubbleComputer,MsgUtils.I.Msg("computer.tip.item.container"));
				break;
		}
	}

	//-------------------
	// Unity Game Methods
	//-------------------

	public override void AwakeHandler () {
		// Must run before any NoticeCollectItem call, because that method reaches the bubbles only
		// through the static I.
		I = this;
		// Starts from the level's camera position and then overrides x with 90, so the first
		// flight in StartHandler begins away from the checkpoints.
		Camera.main.transform.position = BlockLevel.cameraPos;
		ChangeMainCameraX(90f);
		SoundManager.SM.PlaySound(SOUND_ID.SpaceshipIntro,SOUND_ID.SpaceshipIntro_vol,true);
	}

	public override void StartHandler () {
		// Actors are found by label strings that must match objects in the scene. Every later step
		// uses these fields without a null check.
		captain = Gunchar.FindByLabel("Crew_CaptainSit");
		commander = Gunchar.FindByLabel("Crew_Commander");
		rookie = Gunchar.FindByLabel("Crew_Player");
		player = Gunchar.FindByLabel("Player");
		computer = BoardComputer.I;
		// Drone, Wutzi and CleanBot are found as guns by label and then cast to their components.
		// drone1 to drone3 stay as Gun references and are later handed to HoleAni and removed from
		// GunUtils.I.guns.
		drone = GunUtils.I.FindByLabel("Drony").GetComponent<Drone>();
		wutzi = GunUtils.I.FindByLabel("Wutzi").GetComponent<Wutzi>();
		cleanBot = GunUtils.I.FindByLabel("CleanBot").GetComponent<CleanBot>();
		drone1 = GunUtils.I.FindByLabel("Deco_Drone1");
		drone2 = GunUtils.I.FindByLabel("Deco_Drone2");
		drone3 = GunUtils.I.FindByLabel("Deco_Drone3");

		// Fix Position Wutzi
		Vector3 wpos = wutzi.transform.position;
		// Lifts Wutzi by 0.125 units in world space. The close-up later repositions Wutzi on the
		// grid and raises it another 0.25.
		wpos.y+=0.125f;
		wutzi.transform.position = wpos;

		// GameObject.Find returns null when no active object has that name. The computer's bubble
		// is the scene object named SpeechBubble3.
		speechBubble1 = GameObject.Find("SpeechBubble1");
		speechBubble2 = GameObject.Find("SpeechBubble2");
		speechBubbleComputer = GameObject.Find("SpeechBubble3");
		speechBubble4 = GameObject.Find("SpeechBubble4");
		preAlphaText = GameObject.Find("PreAlphaText");
		pressSpaceBar = GameObject.Find("PressSpaceBar");
		// The hint stays hidden until the story coroutine enables it.
		pressSpaceBar.renderer.enabled = false;

		InputGame.I.action2Locked = true; // Lock wutzi special action

		// Pre Alpha Preview
		Block.Colorize(preAlphaText.gameObject, new Color(1f,1f,1f,0f));

		// init speechbubbles
		ScriptUtils.InitBubble(speechBubble1, commander.gameObject );
		// Each bubble is bound to its default speaker here. Later PrepareBubble calls without a
		// speaker argument rely on this pairing.
		ScriptUtils.InitBubble(speechBubble2, captain.gameObject );
		ScriptUtils.InitBubble(speechBubbleComputer, computer.gameObject);
		ScriptUtils.InitBubble(speechBubble4, wutzi.gameObject);

		// ShipCamCheckpoints
		camCheckpoints = new Vector3[3] {
			BlockLevel.cameraPos+new Vector3(40f,0f,0f),
			BlockLevel.cameraPos+new Vector3(15f,0f,0f),
			BlockLevel.cameraPos
		};

		// Commander and captain ignore physics while the script moves and repositions them. The
		// captain's flag is set again before his walk at the end.
		commander.g.ignorePhysics = true;
		captain.g.ignorePhysics = true;
		ItemBar.safeIsLocked = true; // safe + item bar can not start looping animations

		// camCheckpoints[0] is the level camera position plus 40 on x. Index 1 (plus 15) is used
		// when the commander walks off, and index 2 (the level position itself) is the target of
		// the final ShowIntroFly.
		if (!debugShortcut) CamFlight(camCheckpoints[0],10f,"-x");

		// Wire canal to Level Object (scaling, ...)
		spaceship = GameObject.Find("Spaceship");
		// Parenting the ship under the level object makes the later iTween rotations and moves on
		// BlockLevel.BL carry the ship with it.
		spaceship.transform.parent = BlockLevel.BL.transform;

		// Toggle block input to avoid tetris rotation interferences
		BlockField.I.useSecureInsertion = false;

		// Started by its string name. In Unity, only coroutines started this way can be stopped
		// with StopCoroutine(string), which is also why Blink, BlinkBlock, HoleAni and
		// HandlePressSpaceBarAni are started by name.
		StartCoroutine("NewTutorialCoroutine");
	}

	//-------------------
	// Animation Methods
	//-------------------
	IEnumerator Blink () {
		while (true) {
			ghostBlock.gameObject.SetAlpha(blinkSwitch?0.4f:0f);
			blinkSwitch = !blinkSwitch;
			yield return new WaitForSeconds(0.5f);
		}
	}

	// Scripted Enumerator
	IEnumerator BlinkBlock (GameObject go) {
		while (true) {
			// Toggles the renderer each half second and sets alpha to 1 while visible and 0.4
			// while hidden. After stopping it, the caller restores alpha and sometimes destroys
			// the object.
			go.renderer.enabled = !go.renderer.enabled;
			go.SetAlpha(go.renderer.enabled?1f:0.4f);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Blends the background gradient from the current theme's colors to the first theme's colors.
	/// t grows by deltaTime/65 each frame, so the blend takes about 65 seconds, and Color.Lerp
	/// clamps the final t just above 1 to the target.
	/// </summary>
	IEnumerator FadeInWorld () {
		float t = 0f;
		Color bgColor1 = GameManager.GetCurrentTheme().color1;
		Color bgColor2 = GameManager.GetCurrentTheme().color2;
		Color bgColorTarget1 = Theme.themes[0].color1;
		Color bgColorTarget2 = Theme.themes[0].color2;

		while (t<=1f) {
			// For example, at 60 fps each frame adds about 0.000256, so t reaches 0.5 after
			// roughly 32 seconds.
			t+=Time.deltaTime/65f;
			GradientBackground.INSTANCE.updateColors(Color.Lerp(bgColor1,bgColorTarget1,t),Color.Lerp(bgColor2,bgColorTarget2,t));
			yield return null;
		}
	}

	/// <summary>
	/// camAnimationRunning stays true while this runs, and the story loops wait on it. The raw
	/// position p moves linearly toward toX at camSpeed*camSpeedFac per second. Its share of the
	/// total distance is eased by SmoothStep, which clamps its fraction, so the camera stops
	/// exactly on toX.
	/// </summary>
	public IEnumerator ShowIntroFly(float toX,float camSpeedFac=1) {
		camAnimationRunning = true;
		float fromX = Camera.main.transform.position.x;
		float dx = Mathf.Abs(toX-fromX);
		float dir = Mathf.Sign(toX-fromX);
		float p = fromX;
		camAnimPer = 0f;
		while (camAnimPer<=1f) {
			p+=dir*Time.deltaTime*camSpeed*camSpeedFac;
			// Example: fromX 50, toX 40, camSpeed 2, factor 4 gives 8 units/s. After 0.625s p is
			// 45, camAnimPer is 0.5, and SmoothStep yields x = 45. The flight ends after about
			// 1.25s.
			camAnimPer = Mathf.Abs(p-fromX)/dx;
			float x = Mathf.SmoothStep(fromX,toX,camAnimPer);
			ChangeMainCameraX(x);
			yield return null;
		}
		camAnimationRunning = false;
	}

	/// <summary>
	/// Pulls the camera back to z = -60 while keeping x and y. t advances deltaTime/15 per frame,
	/// so the move takes about 15 seconds, eased by SmoothStep.
	/// </summary>
	public IEnumerator ShowOutroFly () {
		float t = 0f;
		Vector3 posStart = Camera.main.transform.position;
		Vector3 posEnd = posStart;
		posEnd.z = -60f;
		while (t<=1f) {
			t+=Time.deltaTime/15f;
			float delta = Mathf.SmoothStep(0,1,t);
			Camera.main.transform.position = Vector3.Lerp(posStart,posEnd,delta);
			yield return null;
		}
	}

	public void MoveToEdge (GameObject go) {
		int a = 3;
		// Travel time is the horizontal distance divided by 2, so objects slide at about 2 units
		// per second. An object at x 21 takes 2 seconds to reach 25.
		float duration = (Mathf.Abs(hole-a-go.transform.position.x))/2f;
		// iTween calls the oncomplete method by name on oncompletetarget and passes
		// oncompleteparams. The chain is therefore MoveToEdge, then MoveDownToEdge, then
		// MoveToHole, then SuckOut, each on this object.
		iTween.MoveTo(go, iTween.Hash("x",hole-a, "time", duration, "easetype", "easeInQuad", "oncomplete","MoveDownToEdge", "oncompletetarget",gameObject,"oncompleteparams",go));
	}

	public void MoveToNextEdge (GameObject go) {
		int a = 5;
		float duration = (Mathf.Abs(hole-a-go.transform.position.x))/2f;
		// Stops at hole-5 (23) and continues through MoveDownToEdge2, which hands back to
		// MoveToEdge. Objects on this path drop two rows before reaching the hole.
		iTween.MoveTo(go, iTween.Hash("x",hole-a, "time", duration, "easetype", "easeInQuad", "oncomplete","MoveDownToEdge2", "oncompletetarget",gameObject,"oncompleteparams",go));
	}

	public void MoveDownToEdge (GameObject go) {
		// Drops the object one unit in 0.11s, then continues to MoveToHole.
		iTween.MoveBy(go, iTween.Hash("y",-1,"time", 0.11f, "easetype", "easeInQuad", "oncomplete","MoveToHole", "oncompletetarget",gameObject,"oncompleteparams",go));
	}

	public void MoveDownToEdge2 (GameObject go) {
		// Drops one unit like MoveDownToEdge, but then runs MoveToEdge instead of MoveToHole,
		// which gives the second descent.
		iTween.MoveBy(go, iTween.Hash("y",-1,"time", 0.11f, "easetype", "easeInQuad", "oncomplete","MoveToEdge", "oncompletetarget",gameObject,"oncompleteparams",go));
	}

	public void MoveToHole (GameObject go) {
		// erase from y groundmap
		BlockField.GetCell(go.GetComponent<Block>().GetGX(),go.GetComponent<Block>().GetGY()).Clear();
		int a = 0;
		// there's a distance shift between dronys and gameobjects
		if (hole-go.transform.position.x>0) a=-2;
		float duration = ((Mathf.Abs(hole+a-go.transform.position.x))/2f);
		iTween.MoveTo(go, iTween.Hash("x",hole+a, "time", duration, "easetype", "easeInQuad", "oncomplete","SuckOut", "oncompletetarget",gameObject,"oncompleteparams",go));
	}
	public void SuckOut (GameObject go) {
		// Sends the object to y 0 in 0.3s. Destroy is delayed 0.5s so the tween ends before the
		// object is removed.
		iTween.MoveTo(go, iTween.Hash( "y", 0, "time", 0.3f, "easetype", "easeInQuad"));
		Destroy(go,0.5f);
	}

	//------------------
	// Observer Methods
	//------------------
	void FlagBlockFailed () {
		flagBlockFailed = true;
	}

	void FlagBlockSuccess () {
		flagBlockSuccess = true;
	}

	void BlockHitMessage (int tileID) {
		blockHitTileID = tileID;
		// Unregisters the observer right after the first report, so blockHitTileID keeps that
		// first tile until the coroutine resets it.
		Block.observer = null;
	}

	IEnumerator RollAround (GameObject go) {
		while (true) {
			// Turns the object 2 degrees around world z on each tick. Ticks come at least 0.01s
			// apart and at most once per frame.
			go.transform.Rotate( new Vector3( 0, 0, 2f ), Space.World );
			yield return new WaitForSeconds(0.01f);
		}
	}

	IEnumerator HandlePressSpaceBarAni () {
		while (true) {
			Vector3 pos = pressSpaceBar.transform.position;
			// Before the space bar is pressed, the hint moves left 0.08 per tick only while x is
			// above 60, so it slides in and stops there. Afterwards it keeps moving left, and the
			// coroutine stops itself once x drops below 0.
			if (pos.x>60f || spaceBarPressed) {
				pos.x-=0.08f;
				pressSpaceBar.transform.position = pos;
			}
			if (pos.x<0f) StopCoroutine("HandlePressSpaceBarAni");
			yield return new WaitForSeconds(0.01f);
		}
	}

	IEnumerator HoleAni () {
		bool isActive = true;
		// isActive is cleared at the end of the first pass, so the body runs once as a timed
		// sequence. Each cell is checked for a block before moving, because the player's earlier
		// placements decide what is there.
		while (isActive) {
			// Blocks at (30,7) and later (38,7) go straight to the hole. Those at x 24 and 23 go
			// via MoveToEdge, and those at x 22, 21 and 19 go via MoveToNextEdge.
			GameObject box1 = BlockField.GetCell(30,7).block;
			if (box1!=null) MoveToHole(box1);
			if (BlockField.GetCell(24,7).block!=null) MoveToEdge(BlockField.GetCell(24,7).block);
			// The three decoration drones are sent to the hole at 0.3s, 0.3s and 0.8s intervals
			// while the block moves overlap.
			MoveToHole(drone1.gameObject);
			yield return new WaitForSeconds(0.3f);
			if (BlockField.GetCell(23,7).block!=null) MoveToEdge(BlockField.GetCell(23,7).block);
			if (BlockField.GetCell(23,8).block!=null) MoveToEdge(BlockField.GetCell(23,8).block);
			MoveToHole(drone2.gameObject);
			yield return new WaitForSeconds(0.3f);
			if (BlockField.GetCell(22,8).block!=null) MoveToNextEdge(BlockField.GetCell(22,8).block);
			MoveToHole(drone3.gameObject);
			GameObject box2 = BlockField.GetCell(38,7).block;
			if (box2!=null) MoveToHole(box2);
			yield return new WaitForSeconds(0.8f);
			if (BlockField.GetCell(21,8).block!=null) MoveToNextEdge(BlockField.GetCell(21,8).block);

			// Drone Wondering about the missing thing
			ScriptUtils.PrepareBubble(
				speechBubble4,
				MsgUtils.I.Msg("ship.tutorial.drone.wondering1"),
				GuiSpeechBubble.TipMode.LEFT,
				drone1.gameObject,
				GuiSpeechBubble.Mode.BLUE_THINK,
				false
				);
			// The two think bubbles sit 1.5s apart and are hidden 1.5s after the second. The whole
			// sequence lasts about 4.7 seconds.
			yield return new WaitForSeconds(0.3f);
			if (BlockField.GetCell(19,8).block!=null) MoveToNextEdge(BlockField.GetCell(19,8).block);
			yield return new WaitForSeconds(1.5f);
			ScriptUtils.PrepareBubble(
				speechBubble4,
				MsgUtils.I.Msg("ship.tutorial.drone.wondering2"),
				GuiSpeechBubble.TipMode.LEFT,
				drone3.gameObject,
				GuiSpeechBubble.Mode.BLUE_THINK,
				false
				);
			yield return new WaitForSeconds(1.5f);
			ScriptUtils.HideBubble(speechBubble4);
			isActive = false;
			yield return null;
		}
		StopCoroutine("HoleAni");
	}

	//---------
	// Story Scenario
	//---------
	IEnumerator NewTutorialCoroutine () {

		// Lock input until cutscene is completed
		InputGame.I.inputEnabled = false;

		// Debug Shortcut
		// wait some seconds in case something gets lifted
		if (debugShortcut) {
			// Puts the scene directly into the state that the first half of the tutorial would
			// leave: camera x, commander position and facing, computer, item bars and player at
			// (18,10).
			yield return new WaitForSeconds(0.5f);
			InputGame.I.inputEnabled = true;
			ChangeMainCameraX(32.93399f);
			commander.g.TurnLeft();
			commander.g.b.SetPos(36,14);
			BoardComputer.I.Activate(false);
			ItemBar.ActivateItembars();
			player.g.b.SetPos(18,10);

			// foreground fade out
			StartCoroutine ( FadeOut(GameObject.Find("CargoFGTex").gameObject,shipFadeTime ) ) ;
			StartCoroutine ( FadeOut(GameObject.Find("CargoFGTex2").gameObject,shipFadeTime ) ) ;

			// Shifts the block grid to x 13 before jumping, because the second half expects the
			// field at that offset.
			BlockField.gridPos.x=13f;
			// Jumps forward to NextTutStepPartB, skipping everything up to the drone scene.
			goto NextTutStepPartB;
		}

		//------------------------------
		// Show "Press Space Bar" hint
		pressSpaceBar.renderer.enabled = true;
		// HandlePressSpaceBarAni slides the hint in and stops itself later, so it is never stopped
		// from here.
		StartCoroutine("HandlePressSpaceBarAni");
		pressSpaceBar.GetComponent<AudioSource>().mute = false;
		// Blinks the hint's Confirm child. It is stopped by name before that child is destroyed,
		// so the loop never touches a destroyed object.
		StartCoroutine("BlinkBlock",pressSpaceBar.transform.FindChild("Confirm").gameObject);
		yield return new WaitForSeconds(1f);

		// show "Pre Alpha" hint
		StartCoroutine ( FadeIn(GameObject.Find("PreAlphaText").gameObject,4f ) ) ;
		yield return new WaitForSeconds(2f);
		wutzi.PlayAniEatLoop();

		yield return new WaitForSeconds(2f);
		StartCoroutine ( FadeOut(GameObject.Find("PreAlphaText").gameObject,4f ) ) ;

		yield return new WaitForSeconds(3f);

		// Start Wutzi talking
		ScriptUtils.PrepareBubble(
			speechBubble4,
			MsgUtils.I.Msg("wutzi.hello"),
			GuiSpeechBubble.TipMode.LEFT,
			wutzi.gameObject,
			GuiSpeechBubble.Mode.PINK,
			false
			);
		ScriptUtils.LockBubbleSfx(speechBubble4);
		SoundManager.I.PlaySound(SOUND_ID.WutziBasic,SOUND_ID.WutziBasic_vol,false);


		while (camAnimationRunning) yield return null;

		// Hide Bubble
		ScriptUtils.HideBubble(speechBubble4);

		// -------------------------
		// Turn on captain animation
		yield return new WaitForSeconds(0.5f);
		// Issued only after the camera flight from StartHandler has ended and Wutzi's greeting is
		// hidden.
		ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.intro.captain.hello"),GuiSpeechBubble.TipMode.LEFT,captain.gameObject);
			
		// Wait for answer from player
		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

		// Confirming the captain's bubble counts as the space-bar press: the hint starts sliding
		// out, its blinking stops and its Confirm child is destroyed.
		spaceBarPressed = true;
		StopCoroutine("BlinkBlock");
		Destroy (pressSpaceBar.transform.FindChild("Confirm").gameObject);

		StartCoroutine ( FadeOut(GameObject.Find("CockpitFG").gameObject,shipFadeTime ) ) ;
		// Waits the fade time plus 0.1s (0.4s) so the cockpit foreground has fully faded before
		// the bubble is hidden.
		yield return new WaitForSeconds(shipFadeTime+0.1f);
		ScriptUtils.HideBubble(speechBubble2);

		// -------------------------
		// Turn on commander and fly to items
		ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.intro.commander.question1a"),GuiSpeechBubble.TipMode.RIGHT,commander.gameObject,GuiSpeechBubble.Mode.WHITE);
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.intro.commander.question1b"),GuiSpeechBubble.TipMode.RIGHT,commander.gameObject,GuiSpeechBubble.Mode.WHITE);
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.HideBubble(speechBubble1);
			// The captain's three-part answer goes to speechBubble2 with no speaker argument, so
			// it relies on the binding from StartHandler.
			ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.intro.captain.answer1a"));
			while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
			ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.intro.captain.answer1b"));
			while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
			ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.intro.captain.answer1c"));
			while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
			ScriptUtils.HideBubble(speechBubble2);
		commander.g.TurnLeft();
		ScriptUtils.HideBubble(speechBubble1);

		// The camera flies to checkpoint 1 while the commander walks 22 steps left.
		CamFlight(camCheckpoints[1],10f,"-x");
		commander.g.steps=22;
		commander.g.MoveLeft();

		// Disable space bar hint + stop its sound
		pressSpaceBar.renderer.enabled = false;
		pressSpaceBar.GetComponent<AudioSource>().Stop();

		while (commander.g.b.GetGX()>54) yield return null;
		// Once the commander's grid x is 54 or less, the cockpit foreground returns and the cabin
		// foreground fades, revealing the cabin he enters.
		StartCoroutine ( FadeIn(GameObject.Find("CockpitFG").gameObject,shipFadeTime ) ) ;
		StartCoroutine ( FadeOut(GameObject.Find("CabinFG").gameObject,shipFadeTime ) ) ;
		yield return new WaitForSeconds(shipFadeTime);

		// Show Bubble, Commander start moving, first he moves till water
		ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.intro.commander.demand2"),GuiSpeechBubble.TipMode.LEFT,commander.gameObject,GuiSpeechBubble.Mode.WHITE, false);
		// CleanBot drives 3 steps right. The delegate runs when its drive completes, turning it,
		// playing its watch animation and starting its speech.
		cleanBot.g.steps = 3; cleanBot.g.MoveRight();
		cleanBot.onDriveComplete = delegate {
			cleanBot.g.TurnLeft();
			cleanBot.PlayWatchAni();
			cleanBot.StartSpeaking(20);
		};
		yield return new WaitForSeconds(2f);
		// isOnWater is true for one second, from 2s to 3s after the bubble appears.
		commander.g.isOnWater = true;

		yield return new WaitForSeconds(1f);
		commander.g.isOnWater = false;
		yield return new WaitForSeconds(1f);
		ScriptUtils.HideBubble(speechBubble1);

		// after slow down, change cmdr. animation to movefastanimation
		while (commander.g.b.GetGX()>39) yield return null;
		commander.g.isOnWater = false;
		StartCoroutine ( FadeIn(GameObject.Find("CabinFG").gameObject,shipFadeTime ) ) ;
		while (commander.g.b.GetGX()>40) yield return null;
		// Stops the walk and snaps the commander to (40,14). After a 1s pause while the cargo
		// foreground fades, he walks 4 more steps left to the wall.
		commander.g.steps=0;
		commander.g.b.SetPos(40,14);
		StartCoroutine ( FadeOut(GameObject.Find("CargoFGTex").gameObject,shipFadeTime ) ) ;
		StartCoroutine ( FadeOut(GameObject.Find("CargoFGTex2").gameObject,shipFadeTime ) ) ;
		yield return new WaitForSeconds(1f);
		commander.g.steps=4;
		commander.g.MoveLeft();

		// Keeps the commander's bubble inside the viewport for the rest of the story.
		speechBubble1.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;

		// Stop commander when reching wall
		while (commander.g.b.GetGX()>36) yield return null;
		ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.intro.commander.searching"),GuiSpeechBubble.TipMode.LEFT,commander.gameObject,GuiSpeechBubble.Mode.WHITE_THINK);

		yield return new WaitForSeconds(2f);
		// Marks the item at (37,10). The marker is destroyed once the searching bubble is
		// confirmed.
		m1 = Marker.Create ( 0, 1,Item.PickItemAt(37,10) );

		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		Destroy(m1.gameObject); m1 = null;

		// Show order for item 1
		ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.intro.commander.order1"),GuiSpeechBubble.TipMode.RIGHT,commander.gameObject,GuiSpeechBubble.Mode.WHITE);
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.HideBubble(speechBubble1);
		// Flies the camera to checkpoint 2's x at four times camSpeed, and waits for
		// camAnimationRunning to clear before the player answers.
		StartCoroutine(ShowIntroFly(camCheckpoints[2].x,4f));
		while (camAnimationRunning) yield return null;
		ScriptUtils.HideBubble(speechBubble1);

		ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.intro.player.response1"),GuiSpeechBubble.TipMode.LEFT,player.gameObject);
		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;
		ScriptUtils.HideBubble(speechBubble2);

		ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.intro.commander.order2"),GuiSpeechBubble.TipMode.RIGHT,commander.gameObject);
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.HideBubble(speechBubble1);

		ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.player.yessir"),GuiSpeechBubble.TipMode.LEFT,player.gameObject,GuiSpeechBubble.Mode.WHITE_THINK,false);
		yield return new WaitForSeconds(2f);
		ScriptUtils.HideBubble(speechBubble2);

		// Allow only 1 Gun
		BlockField.nextBlockShape = 7;
		// The next piece is queued with shape 7 before the intro round starts.
		GameSim.I.AddNextBlock();

		// First Round
		// Move Guns Mode
		GameSim.I.mode = MODE.MODE_MOVE_GUNS;
		// Mode and nextMode are both set to MODE_MOVE_GUNS before StartIntro.
		GameSim.I.nextMode = MODE.MODE_MOVE_GUNS;
		GameSim.I.StartIntro();

		Trajectory.locked = true; // lock trajectory

		// Start level
		BlockLevel.BL.StartLevel();
		// Cleared right after StartLevel, so GameSim does not advance rounds during the dialogue.
		// It is set back to true when the first block is spawned.
		GameSim.I.readyForNextRound = false;

		yield return new WaitForSeconds(2f);
		// Player problem desc
		ScriptUtils.PrepareBubble(
			speechBubble2,
			MsgUtils.I.Msg("ship.tutorial.player.stuck"),
			GuiSpeechBubble.TipMode.LEFT,
			player.gameObject,
			GuiSpeechBubble.Mode.WHITE
			);
		while ( !ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
		ScriptUtils.HideBubble(speechBubble2);

		speechBubble1.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;
		// Commander explains the mechanic
		ScriptUtils.PrepareBubble(
			speechBubble1,
			MsgUtils.I.Msg("ship.tutorial.commander.setblock1"),
			GuiSpeechBubble.TipMode.RIGHT,
			commander.gameObject
			);
		while ( !ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;
		ScriptUtils.HideBubble(speechBubble1);

		BoardComputer.I.Activate(false);
		yield return new WaitForSeconds(0.1f);

		// Show Shape Hint
		ScriptUtils.PrepareBubble(speechBubbleComputer,MsgUtils.I.Msg("ship.tutorial.computer.setup1"),GuiSpeechBubble.TipMode.LEFT,computer.gameObject,GuiSpeechBubble.Mode.BLUE);
		computer.SetMood ( BoardComputer.MOOD.HAPPY );
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);

		// Now Set a block
		GameSim.I.mode = MODE.MODE_NULL;
		GameSim.I.readyForNextRound = true;
		GameSim.I.InitNewSequence();
		BlockField.BF.desiredPos = new Vector2(9f,8f);
		BlockField.BF.desiredPosObserver = gameObject;
		BlockField.nextBlockShape = 5;
		GameSim.I.AddNextBlock();
		GameSim.I.UpdateMode();
		yield return new WaitForSeconds(0.5f);

		//--------------------------
		// Show hints where to place block on gridbase
		// Block Field Hint
		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;
		ScriptUtils.PrepareBubble(
			speechBubble2,
			MsgUtils.I.Msg("ship.tutorial.player.wondering1"),
			GuiSpeechBubble.TipMode.LEFT,
			player.gameObject,
			GuiSpeechBubble.Mode.WHITE
			);

		yield return new WaitForSeconds(2f);

		// Marker above the field's center, one row higher than the grid height.
		m1 = Marker.Create ( BlockField.I.GetCenterPos(), BlockField.GetGridHeight()+1 );

		StartCoroutine("BlinkBlock",BlockField.currentBlock.gameObject);

		// Show marker before hole
		BoardComputer.I.LookAt ( BoardComputer.EYEPOS.CENTER_TOP );

		// Wait for player to continue
		while ( !ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
		ScriptUtils.HideBubble(speechBubble2);

		ScriptUtils.PrepareBubble ( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.explain1") );
		yield return new WaitForSeconds(0.5f);
		computer.SetMood ( BoardComputer.MOOD.HAPPY );
		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		BoardComputer.I.LookAt ( BoardComputer.EYEPOS.LEFT );
		BoardComputer.I.Hide();
		SpaceshipTutDisplay.Show(TUT_FRAME.SET);
		ScriptUtils.PrepareBubble ( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.explain2") );

		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		Destroy(m1.gameObject); m1=null;
		StopCoroutine("BlinkBlock");
		// Alpha is restored after the blink stops, so the current block does not stay at 0.4.
		BlockField.currentBlock.gameObject.SetAlpha(1f);
		yield return new WaitForSeconds(0.2f);

		// The block may fall, and input returns for the placement task.
		GameSim.I.mode = MODE.MODE_BLOCK_FALL;
		InputGame.I.inputEnabled = true;

		ScriptUtils.HideBubble(speechBubbleComputer);
		// Ghost block built from a clone of shape 7 with tile 140 and placed at the target cell
		// (9,8).
		ghostBlock = DropBlock.CreateBlock ( BLOCK_TYPE.STANDARD, 140, (int[][])BlockField.BLOCK_SHAPES[7].Clone(), 1, 1 );
		ghostBlock.SetPos(9,8);
		StartCoroutine("Blink");

		// Show a marker for air
		m1 = Marker.Create(9,10);

		// Disable confirm in case player freezes
		speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;

		// The loop below ends only when the player's grid y is above 8 and orgY is -1 or less. The
		// novice timer restarts on every Action, Left or Right input.
		bool t1Novice = false;
		float t1NoviceTimer = Time.timeSinceLevelLoad;

		// Wait for set tetris directly above hole
		while ( player.g.b.GetGY()<=8 || player.g.orgY>-1 ) {

			// Input oberservation to remind the block
			if ( InputManager.I.GetInput(INPUT.Action) ||
				InputManager.I.GetInput(INPUT.Left) ||
				InputManager.I.GetInput(INPUT.Right) ) {
				t1NoviceTimer = Time.timeSinceLevelLoad;
			}
			// Example: with the last input at 10.0s, the press-space tip appears at about 13.1s.
			// t1Novice keeps it from showing again.
			if ( Time.timeSinceLevelLoad - t1NoviceTimer > 3f && !t1Novice ) {
				t1Novice = true;
			    ScriptUtils.PrepareBubble
                    ( speechBubbleComputer, 
                      MsgUtils.I.Msg("ship.tutorial.computer.pressspace")
                    );
            }

			// Speak block setup failed
			if (flagBlockFailed) {
				// Cleared at once so each failure shows the commander's message once. The
				// computer's bubble is hidden first so the two do not overlap.
				flagBlockFailed=false;
				ScriptUtils.HideBubble(speechBubbleComputer);
				ScriptUtils.PrepareBubble(
					speechBubble1,
					MsgUtils.I.Msg("ship.tutorial.commander.blockfail")
					);
			}
			yield return null;
		}

		// Block accepted
		ScriptUtils.HideBubble(speechBubble1);
		ScriptUtils.HideBubble(speechBubbleComputer);
		// After acceptance, input is locked and the marker, blink and ghost are removed. Both
		// modes go back to WAIT, and confirmation is required again for the next dialogue.
		InputGame.I.inputEnabled = false;
		Destroy(m1);m1 = null;

		StopCoroutine("Blink");
		Destroy(ghostBlock.gameObject);
		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;
		speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;

		yield return new WaitForSeconds(0.1f);


		SpaceshipTutDisplay.Show(TUT_FRAME.ROTATE);
		ScriptUtils.PrepareBubble(
			speechBubbleComputer,
			MsgUtils.I.Msg("ship.tutorial.computer.rotate")
			);
		yield return new WaitForSeconds(0.5f);
		// The next target is (17,7). Left/right input is locked until the rotate hint is
		// confirmed, and MODE_SET_BLOCKS is active for 0.5s before play is held again.
		BlockField.BF.desiredPos = new Vector2(17f,7f);
		BlockField.BF.desiredPosObserver = gameObject;
		InputGame.I.leftRightLocked = true;
		GameSim.I.mode = MODE.MODE_SET_BLOCKS;
		yield return new WaitForSeconds(0.5f);

		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;

		// Ghostblock rotated
		ghostBlock = DropBlock.CreateBlock ( BLOCK_TYPE.STANDARD, 140, new int[2][] {new int[3] {0,1,0},new int[3] {1,1,1}}, 1, 1 );
		ghostBlock.SetPos(17,7);
		StartCoroutine("Blink");

		InputGame.I.inputEnabled = true;

		// Show a marker for air
		m1= Marker.Create(18,10);

		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);
		InputGame.I.leftRightLocked = false;
		GameSim.I.mode = MODE.MODE_BLOCK_FALL;

		// Disable confirm in case player freezes
		speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
		// The loop after this ends once BlockField.BF.desiredPos equals Vector2.one. Each
		// commander failure message is shown once per flag.
		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;

		// Wait for rotate tetris directly above hole
		while (BlockField.BF.desiredPos!=Vector2.one) {

			// Speak block setup failed
			if (flagBlockFailed) {
				flagBlockFailed=false;
				ScriptUtils.HideBubble(speechBubbleComputer);
				ScriptUtils.PrepareBubble(
					speechBubble1,
					MsgUtils.I.Msg("ship.tutorial.commander.rotatefail")
					);
			}
			yield return null;
		}

		// Show wutzi forms hint
		ScriptUtils.HideBubble(speechBubble1);
		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;
		speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;

		StopCoroutine("Blink");
		Destroy(ghostBlock.gameObject);
		Destroy(m1);m1 = null;

		SpaceshipTutDisplay.Show(TUT_FRAME.EMPTY);
		BoardComputer.I.Activate(false);
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
		// The computer speaks for 7, comments on the result, then looks left while the player
		// replies.
		BoardComputer.I.StartSpeaking(7);
		BoardComputer.I.SetMood(BoardComputer.MOOD.HAPPY);
		ScriptUtils.PrepareBubble ( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.response2") );
		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.LEFT);
		ScriptUtils.HideBubble(speechBubbleComputer);

		ScriptUtils.PrepareBubble( speechBubble2, MsgUtils.I.Msg("ship.tutorial.player.wondering4") );
		while ( !ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
		ScriptUtils.HideBubble(speechBubble2);

		// Evolve order
		InputGame.I.inputEnabled = false;
		BoardComputer.I.StartSpeaking(30);
		BoardComputer.I.SetMood(BoardComputer.MOOD.HAPPY);

		ScriptUtils.PrepareBubble( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.order4") );
		yield return new WaitForSeconds(0.5f);
		// Markers over the two target items at (13,9) and (14,8).
		m1 = Marker.Create ( 0, 1, Item.PickItemAt(13,9) );
		m2 = Marker.Create ( 0, 1, Item.PickItemAt(14,8) );

		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);

		ScriptUtils.PrepareBubble( speechBubble2, MsgUtils.I.Msg("ship.tutorial.player.wondering5") );
		while ( !ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
		ScriptUtils.HideBubble(speechBubble2);
		BoardComputer.I.Hide();
		SpaceshipTutDisplay.Show(TUT_FRAME.AIM);
		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;


		ScriptUtils.PrepareBubble( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.order4c") );
		InputGame.I.inputEnabled = true;
		Trajectory.locked = false; // unlock trajectory
		// Aiming is unlocked for the item shot. stayInShotMode keeps GameSim in shooting until the
		// loop below sees the inventory filled.
		GameSim.I.InitAimGuns();
		GameSim.I.stayInShotMode = true;

		// Wait for player to hit the items
		while ( ItemBar.INVENTAR.IsEmpty() ) {

			// Shot missed the items
			if ( GameSim.I.mode==MODE.MODE_PROCESS_PILLOWING ) {
				// MODE_PROCESS_PILLOWING is taken as the sign of a missed shot. The commander
				// comments, trajectories are redrawn, and the loop pauses 3s before checking
				// again.
				ScriptUtils.PrepareBubble(
					speechBubble1,
					MsgUtils.I.Msg("ship.tutorial.commander.itemmissed")
					);
				GunUtils.I.DrawTrajectories();
				yield return new WaitForSeconds(3f);
				ScriptUtils.HideBubble(speechBubble1);
			}
			yield return null;
		}
		// Cleared only after ItemBar.INVENTAR stops being empty.
		GameSim.I.stayInShotMode = false;

		ScriptUtils.HideBubble(speechBubbleComputer);

		InputGame.I.inputEnabled = false;
		
		GameSim.I.mode = MODE.MODE_WAIT; // Wait for Aim Process
		GameSim.I.nextMode = MODE.MODE_WAIT; // Wait for Aim Process
		// One second for the fired bullets to finish before the computer speaks.
		yield return new WaitForSeconds(1f); // Wait for bullets to shot
		// End of "Aim" item order action

		SpaceshipTutDisplay.Show(TUT_FRAME.EMPTY);
		BoardComputer.I.Activate(false);
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
		BoardComputer.I.StartSpeaking(10);

		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		ScriptUtils.PrepareBubble ( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.itemcollected") );

		yield return new WaitForSeconds(1f);
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.LEFT);
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);

		// nextMode is set before mode so the move-guns round follows the current wait. The
		// coroutine waits for MODE_NEXTROUND and then holds play in WAIT again.
		GameSim.I.nextMode = MODE.MODE_MOVE_GUNS;
		GameSim.I.mode = MODE.MODE_WAIT;
		while (GameSim.I.mode!=MODE.MODE_NEXTROUND) yield return null;
		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;
		Trajectory.locked = true; // lock trajectory
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER_TOP);
		ScriptUtils.PrepareBubble(
			speechBubbleComputer,
			MsgUtils.I.Msg("ship.tutorial.computer.itembarhint")
			);
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
		ScriptUtils.PrepareBubble(
			speechBubbleComputer,
			MsgUtils.I.Msg("ship.tutorial.computer.itemupgrade")
			);
		yield return new WaitForSeconds(1f);
		// Marker two rows above the player for the item-upgrade hint.
		m1 = Marker.Create( player.GetGX(), player.GetGY()+2 );
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);
		GameSim.I.nextMode = MODE.MODE_SET_BLOCKS;

		// Player item change:
		BlockField.BF.desiredPos = new Vector2(player.GetGX(),player.GetGY());
		BlockField.BF.desiredPosObserver = gameObject;
		InputGame.I.inputEnabled = true;

		yield return new WaitForSeconds(1f);
		flagBlockSuccess = false;
		// Wait until the items are noticed
		while ( noticed>0 ) {

			// Block can not be upgraded
			if (flagBlockFailed) {
				flagBlockFailed=false;
					ScriptUtils.PrepareBubble(
					speechBubble1,
					MsgUtils.I.Msg("ship.tutorial.commander.itemupgradefail")
					);
			// Waits 3s inside the failure branch, so the loop pauses while the message shows.
			yield return new WaitForSeconds(3f);
			ScriptUtils.HideBubble(speechBubble1);
			}
			if ( flagBlockSuccess ) {
				flagBlockSuccess = false;
				BlockField.BF.desiredPosObserver = gameObject;
				// After a success, the marker is removed only once the player's grid x is past 10.
				// The observer is registered again before the next frame.
				if (player.GetGX()>10 && m1!=null) {
					Destroy(m1.gameObject);
					m1 = null;
				}
			}
			BlockField.BF.desiredPos = new Vector2(player.GetGX(),player.GetGY());
			yield return null;
		}

		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;
		InputGame.I.inputEnabled = false;
		GunUtils.I.RemoveTrajectories();

		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		ScriptUtils.HideBubble(speechBubbleComputer);
		ScriptUtils.PrepareBubble(
			speechBubble1,
			MsgUtils.I.Msg("ship.tutorial.commander.hurryup")
			);
		while ( !ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;
		ScriptUtils.HideBubble(speechBubble1);

		// Set mode to MODE_MOVE_GUNS
		GameSim.I.mode = MODE.MODE_MOVE_GUNS;
		// The move counter is refilled with the round's move count before waiting for
		// MODE_NEXTROUND.
		BlockField.BF.currentMoveCounter = GameSim.I.numMovesPerRound;

		// Wait for moving guns
		while ( GameSim.I.mode!=MODE.MODE_NEXTROUND ) {
			yield return null;
		}
		NextTutStepPartB:
		wutzi.StopAniEatLoop();
		Trajectory.locked = true; // lock Trajectory
		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;
		yield return new WaitForSeconds(1f);

		//--------------------------
		// Drony gets special mission - gets annoyed by that

		ScriptUtils.PrepareBubble(speechBubble4,"!!!",GuiSpeechBubble.TipMode.CENTER,drone.gameObject,GuiSpeechBubble.Mode.BLUE,false);
		yield return new WaitForSeconds(0.2f);
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);

		yield return new WaitForSeconds(0.5f);
		ScriptUtils.HideBubble(speechBubble4);
		speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
		// Drone flight: three up, two right, one down, one zero step, one up, then ten left. Its
		// net offset is (-8, +3) in the queue's units.
		List<Vector2> moves = new List<Vector2>();
		moves.Add(new Vector2(0f,1f));
		moves.Add(new Vector2(0f,1f));
		moves.Add(new Vector2(0f,1f));
		moves.Add(new Vector2(1f,0f));
		moves.Add(new Vector2(1f,0f));
		moves.Add(new Vector2(0f,-1f));
		moves.Add(new Vector2(0f,0f));
		moves.Add(new Vector2(0f,1f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		moves.Add(new Vector2(-1f,0f));
		drone.flyQueue = moves;
		// Activates the drone with false once its queue is assigned.
		drone.g.Activate(false);

		yield return new WaitForSeconds(1f);
		// Drone Feels uncomfortable
		BoardComputer.I.SetMood ( BoardComputer.MOOD.WONDER );
		yield return new WaitForSeconds(2.5f);
		ScriptUtils.PrepareBubble(
			speechBubble1,
			MsgUtils.I.Msg("ship.tutorial.commander.dronestart")
			);
		yield return new WaitForSeconds(2f);
		drone.EatChips();
		BoardComputer.I.SetMood ( BoardComputer.MOOD.HAPPY );
		yield return new WaitForSeconds(1f);

		speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		ScriptUtils.PrepareBubble(
			speechBubble1,
			MsgUtils.I.Msg("ship.tutorial.commander.orderdronekill")
			);
		while ( !ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;

		ScriptUtils.HideBubble(speechBubble1);

		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		BoardComputer.I.StartSpeaking(15);
		BoardComputer.I.SetMood ( BoardComputer.MOOD.SAD );
		BoardComputer.I.LookAt ( BoardComputer.EYEPOS.CENTER );
		ScriptUtils.PrepareBubble(
			speechBubbleComputer,
			MsgUtils.I.Msg("ship.tutorial.computer.answerdronekill"),
			GuiSpeechBubble.TipMode.CENTER,
			computer.gameObject,GuiSpeechBubble.Mode.BLUE,
			true
			);
		while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);
		BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
		// g is the drone's gun. It is reused for the retry loop, the flight reactions and the
		// chip's spawn cell.
		Gun g = GunUtils.I.FindByLabel("Drony");

		// Now Shoot It
		HitDrony:
		InputGame.I.inputEnabled = true;
		// Cleared again right after the shot, before the hit is evaluated.
		g.isEnemy = true; // fake drony for shooting
		Trajectory.locked = false; // unlock trajectory
		GameSim.I.InitAimGuns();
		GunUtils.I.DrawTrajectories();

		// Wait for shot
		while ( GameSim.I.mode!=MODE.MODE_PROCESS_BULLETS ) yield return null;
		InputGame.I.inputEnabled = false;
		GameSim.I.mode = MODE.MODE_WAIT;
		GameSim.I.nextMode = MODE.MODE_WAIT;

		g.isEnemy = false;

		// Check if Drony is on edge
		bool dronyHit = false;
		// This object registers as block observer and the tile ID is reset before waiting, so only
		// a hit from this shot ends the wait.
		Block.observer = gameObject;
		blockHitTileID = 0;
		int angleID = player.GetAngleID();
		float dly = 0.5f;
		// Angle IDs 18 and 19 shorten the delay to 0.2s. IDs 14 and 15 send the drone right, 18
		// and 19 send it up, and any other angle leaves it in place with dronyHit false.
		if ( angleID==18 || angleID==19 ) dly = 0.2f;
		yield return new WaitForSeconds(dly);

		if ( angleID>=14 && angleID<=15 ) {
			g.FlyRight();
			dronyHit = true;
		} else if ( angleID==18 || angleID==19 ) {
			g.FlyUp();
			dronyHit = true;
		}

		// Wait for the bullet to hit a block
		while (blockHitTileID == 0) yield return null;

			// Only tile ID 138 lets the story continue. Any other tile shows the commander's
			// message and jumps back to HitDrony to aim again.
			if (blockHitTileID != 138) {
				yield return new WaitForSeconds(0.5f);
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.PrepareBubble ( speechBubble1, MsgUtils.I.Msg("ship.tutorial.commander.dronehitfail") );
				while ( !ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;
				ScriptUtils.HideBubble(speechBubble1); goto HitDrony;
			} else {
				GunUtils.I.RemoveCrosshair();
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				yield return new WaitForSeconds(0.7f);

				// Cause damage
				var shake = Shake.Create(Camera.main.gameObject,0.030f,0f,SHAKE_TYPE.TWO_D);
				// Started here and kept in sparks. It is stopped after the gap is filled,
				// restarted when the TNT blows, and stopped at the landing.
				ParticleSystem sparks = GameObject.Find("LeakParticle").GetComponent<ParticleSystem>();
				sparks.Play();
				// Drone flies away
				moves = new List<Vector2>();
				// Zig-zag escape with net offset (4, -1). When the shot did not move the drone,
				// one more step right is appended, giving (5, -1).
				moves.Add(new Vector2(1f,-1f));
				moves.Add(new Vector2(1f,1f));
				moves.Add(new Vector2(1f,-1f));
				moves.Add(new Vector2(1f,1f));
				moves.Add(new Vector2(0f,-1f));
				drone.flyQueue = moves;
				// Drone is already near edge
				if (!dronyHit) drone.flyQueue.Add(new Vector2(1f,0f));
				drone.StartDamageAni();
				drone.StartFlyQueue(1f);
				drone.StopEatingChips();
				// The red alert and the looping alert sound start half a second after the damage,
				// and the music fades.
				yield return new WaitForSeconds(0.5f);
				SpaceshipLight.StartRedAlert();
				SoundManager.I.PlaySound(SOUND_ID.Alert,SOUND_ID.Alert_vol,true);
				SoundManager.I.FadeOutMusic();

				// Remove gun from protect matrix
				GunUtils.I.guns.Remove(drone1);
				GunUtils.I.guns.Remove(drone2);
				GunUtils.I.guns.Remove(drone3);

				// Wait for the game to leave wait mode
				while (GameSim.I.mode==MODE.MODE_WAIT) yield return null;
				// Waits 0.7s after GameSim first leaves MODE_WAIT before the sparks and hole
				// animation.
				yield return new WaitForSeconds(0.7f);

				GameObject sparksGO = GameObject.Find("Sparks");
				sparksGO.GetComponent<ParticleSystem>().Play();
				// The block at (29,6) is fetched now and hit in the chip scene. The cell must hold
				// a block at this point.
				Block tnthole = BlockField.GetCell(29,6).block.GetComponent<Block>();
				drone.StopDamageAni();
				drone.StartInDangerAni();

				// HoleAni runs on its own while this coroutine waits 1s and shows the commander's
				// next message.
				StartCoroutine("HoleAni");

				yield return new WaitForSeconds(1f);
				ScriptUtils.PrepareBubble ( speechBubble1, MsgUtils.I.Msg("ship.tutorial.commander.tnthit") );
				while ( !ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;

				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				GunUtils.I.RemoveTrajectories();
				Trajectory.locked = true;
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.PrepareBubble ( speechBubble1, MsgUtils.I.Msg("ship.tutorial.commander.hullbreach") );

				while ( !ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;

				ScriptUtils.HideBubble(speechBubble1);

				// Hole Explode
				InputGame.I.inputEnabled = false;
				GameSim.I.mode = MODE.MODE_NULL;
				GameSim.I.readyForNextRound = true;
				GameSim.I.InitNewSequence();
				// Same spawn order as the first block, now for target (25,6) with shape 6.
				BlockField.BF.desiredPos = new Vector2(25f,6f);
				BlockField.BF.desiredPosObserver = gameObject;
				BlockField.nextBlockShape = 6;
				GameSim.I.AddNextBlock();
				GameSim.I.UpdateMode();
				// For half a second the ghost is refreshed every frame while the new block spawns.
				float timer = 0.5f;
				while (timer>0) {
					timer-=Time.deltaTime;
					BlockField.BF.UpdateGhost(); // onluy needed when dast drop block is rotatoed by time
					yield return null;
				}
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				BoardComputer.I.StartSpeaking(10);
				BoardComputer.I.LookAt ( BoardComputer.EYEPOS.CENTER );
				ScriptUtils.PrepareBubble(
					speechBubbleComputer,
					MsgUtils.I.Msg("ship.tutorial.computer.help")
					);

				// Wait for tetris
				yield return new WaitForSeconds(1.5f);

				// The ghost is a rotated clone of shape 6 at (25,6), with a marker one row above.
				ghostBlock = DropBlock.CreateBlock ( BLOCK_TYPE.STANDARD, 140, MathUtils.Rotate2DArray((int[][])BlockField.BLOCK_SHAPES[6].Clone()), 1, 1 );
				ghostBlock.SetPos(25,6);
				StartCoroutine("Blink");

				// Show a marker for air
				m1= Marker.Create(25,7);

				while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
				ScriptUtils.HideBubble(speechBubbleComputer);
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
				GameSim.I.mode = MODE.MODE_SET_BLOCKS;
				InputGame.I.inputEnabled = true;

				// Wait for rotate tetris directly above hole
				while (BlockField.BF.desiredPos!=Vector2.one) {
					GunUtils.I.RemoveTrajectories();
					GunUtils.I.lockTrajectories = true;

					// Speak gap filling failed
					if (flagBlockFailed) {
						flagBlockFailed=false;
						// The commander's fill-gap failure message does not need confirmation, so
						// the player can keep trying.
						speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
						ScriptUtils.HideBubble(speechBubbleComputer);
						ScriptUtils.PrepareBubble(
							speechBubble1,
							MsgUtils.I.Msg("ship.tutorial.commander.fillgapfail")
							);
					}
					yield return null;
				}

				ScriptUtils.HideBubble(speechBubble1);
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;

				StopCoroutine("Blink");
				Destroy(ghostBlock.gameObject);
				Destroy(m1.gameObject);m1 = null;
				// The leak particles are narrowed to 0.18 on x and moved to local x 24.7 before
				// stopping, so their restart at the TNT blast appears there.
				sparks.transform.localScale = new Vector3(0.18f,1f,1f);
				Transform t = sparks.transform;
				Vector3 pos = t.localPosition;
				pos.x = 24.7f;

				t.localPosition = pos;
				sparks.Stop();
				drone.StopInDangerAni();
				// Stops the strong camera shake created at the first damage.
				shake.Stop();
				SpaceshipLight.StopRedAlert();
				SoundManager.SM.StopSound(SOUND_ID.Alert,0.5f);
				BoardComputer.I.SetMood(BoardComputer.MOOD.HAPPY);
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
				yield return new WaitForSeconds(0.1f);
				SoundManager.SM.PlaySound(SOUND_ID.Bing,SOUND_ID.Bing_vol);
				yield return new WaitForSeconds(1f);

				speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.HideBubble(speechBubble1);
				ScriptUtils.PrepareBubble ( speechBubbleComputer, MsgUtils.I.Msg("ship.tutorial.computer.madeit") );
				while ( !ScriptUtils.BubbleFinished(speechBubbleComputer) ) yield return null;
				ScriptUtils.HideBubble(speechBubbleComputer);

				// Captain reachs out for help
				captain.g.ignorePhysics = true;
				captain.g.TurnLeft();
				captain.g.b.SetPos(39,10);
				captain.g.b.SetPos(39,10);
				// The captain walks 2 steps left, and the script waits until his grid x is 37 or
				// less.
				captain.g.steps=2;
				captain.g.MoveLeft();

				// Wutzi is placed at (61,8), raised 0.25 and shown in the captain frame for the
				// later close-up.
				wutzi.g.b.SetPos(61,8);
				Vector3 wpos = wutzi.transform.position;
				wpos.y+=0.25f;
				wutzi.transform.position = wpos;
				wutzi.SetFrame ( Wutzi.FRAME.CAPTAIN );

				while (captain.g.b.GetGX()>37) yield return null;
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
				yield return new WaitForSeconds(1f);

				ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.captain.wherechips"),GuiSpeechBubble.TipMode.RIGHT,captain.gameObject,GuiSpeechBubble.Mode.WHITE,true);
				yield return new WaitForSeconds(1f);
				while (!ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
				ScriptUtils.HideBubble(speechBubble2);

				ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.player.door"),GuiSpeechBubble.TipMode.LEFT,player.gameObject,GuiSpeechBubble.Mode.WHITE,true);
				while (!ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
				ScriptUtils.HideBubble(speechBubble2);

				ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.captain.givebackchips"),GuiSpeechBubble.TipMode.RIGHT,captain.gameObject,GuiSpeechBubble.Mode.WHITE,true);
				yield return new WaitForSeconds(1f);
				while (!ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
				ScriptUtils.HideBubble(speechBubble2);
				Emo.Create(EMO_TYPE.SWEATDROP,drone.gameObject,EMO_ALIGN.LEFT);

				yield return new WaitForSeconds(2.3f);
				// chip thrown
				Block c = Item.Create(55,g.GetGX(),g.GetGY()-1,BlockField.BF.gameObject);
				c.GetComponent<Item>().goalType = GOAL_TYPE.PRIMARY;
				SoundManager.SM.PlaySound(SOUND_ID.Collect,SOUND_ID.Collect_vol);

				yield return new WaitForSeconds(0.25f);
				// The stored TNT block at (29,6) is hit with 10 and the player as source. The
				// Sparks emitter stops and the leak particles play again.
				tnthole.Hit(10,player.g,false,true);
				GameObject.Find("Sparks").GetComponent<ParticleSystem>().Stop();
				sparks.Play();

				// Again a Missing Blocks
				SpaceshipLight.StartRedAlert();
				SoundManager.I.PlaySound(SOUND_ID.Alert,SOUND_ID.Alert_vol,true);
				BoardComputer.I.SetMood(BoardComputer.MOOD.SAD);

				yield return new WaitForSeconds(0.25f);
				yield return new WaitForSeconds(0.4f);

				// Chipschute slides into TNT
				iTween.MoveTo(c.gameObject, iTween.Hash("x",hole+1,"time",4, "easetype", "easeInQuad"));
				yield return new WaitForSeconds(1.5f);

				// Captain shoots the chipchute
				captain.g.MoveLeft();
				yield return new WaitForSeconds(0.5f);
				g.FlyLeft();
				yield return new WaitForSeconds(0.5f);

				//-----------------------------
				// Captain Explains Task:
				speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
				ScriptUtils.PrepareBubble(speechBubble2,
					MsgUtils.I.Msg("ship.tutorial.captain.chipssliding")
					);
				BoardComputer.I.SetMood(BoardComputer.MOOD.NORMAL);
				yield return new WaitForSeconds(1.5f);
				iTween.MoveTo(c.gameObject, iTween.Hash("y",0, "time", 0.3f, "easetype", "easeInQuad"));
				yield return new WaitForSeconds(0.5f);
				speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.PrepareBubble(speechBubble2,
					MsgUtils.I.Msg("ship.tutorial.captain.chipsaway")
					);

				// Captain leave chips
				captain.SetEyeFrame(FRAME_EYES.OFF);
				yield return new WaitForSeconds(1.5f);
				while (!ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
				captain.SetEyeFrame(FRAME_EYES.DEFAULT);
				ScriptUtils.PrepareBubble(speechBubble2,
					MsgUtils.I.Msg("ship.tutorial.captain.freeships")
					);
				while (!ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;

				// Drone left field
				ScriptUtils.HideBubble(speechBubble2);
				// The chip item is removed once the captain's task speech is confirmed.
				c.GetComponent<Item>().Remove();
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.HideBubble(speechBubbleComputer);
				ScriptUtils.PrepareBubble(speechBubble1,
					MsgUtils.I.Msg("ship.tutorial.commander.flying")
					);
				while (!ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;
				ScriptUtils.HideBubble(speechBubble1);

				speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.PrepareBubble(speechBubble2,
					MsgUtils.I.Msg("ship.tutorial.captain.copilot")
					);

				// chipchute gone - captain will be at commanders place
				yield return new WaitForSeconds(1.3f);
				// The captain is relabelled as he takes the commander's place.
				captain.g.label = "Crew_Captain";
				captain.g.TurnRight();

				yield return new WaitForSeconds(0.5f);
				commander.g.TurnRight();
				while (!ScriptUtils.BubbleFinished(speechBubble2) ) yield return null;
				ScriptUtils.HideBubble(speechBubble2);
				// Fade out Players
				bool fadeOutComplete = false;
				// Fades to black over 0.5s. The delegate sets a local that the next loop polls, so
				// the camera only jumps once the screen is dark.
				CameraFade.StartAlphaFade(Color.black, false, 0.5f,0f,delegate {
					fadeOutComplete = true;
				});

				while (!fadeOutComplete) yield return null;
				// Saved so the camera returns here after the Wutzi close-up.
				Vector3 oldCamPos = Camera.main.transform.position;
				ItemBar.DeactivateItembarsQuick();
				SoundManager.I.FadeOutMusic();
				// Close-up at a fixed position with orthographic size 6, faded back in over 0.5s.
				Camera.main.transform.position = new Vector3(62.66f,9f,-10f);
				Camera.main.orthographicSize = 6f;
				CameraFade.StartAlphaFade(Color.black, true, 0.5f);

				yield return new WaitForSeconds(1f);
				ScriptUtils.PrepareBubble(speechBubble4,MsgUtils.I.Msg("wutzi.hello"),GuiSpeechBubble.TipMode.LEFT,wutzi.gameObject,GuiSpeechBubble.Mode.PINK,false);
				ScriptUtils.LockBubbleSfx(speechBubble4);
				SoundManager.I.PlaySound(SOUND_ID.WutziBasic,SOUND_ID.WutziBasic_vol);

				yield return new WaitForSeconds(2f);
				ScriptUtils.HideBubble(speechBubble4);
				yield return new WaitForSeconds(1f);

				bool closeUpFadeOutComplete = false;
				CameraFade.StartAlphaFade(Color.black, false, 0.5f,0f,delegate {
					closeUpFadeOutComplete = true;
				});
				while (!closeUpFadeOutComplete) yield return null;
				Camera.main.transform.position = oldCamPos;
				// The close-up size is replaced by the level's stored camera size.
				Camera.main.orthographicSize = BlockLevel.camSize;

				shake = Shake.Create(Camera.main.gameObject,0.005f,0f,SHAKE_TYPE.TWO_D);
				CameraFade.StartAlphaFade(Color.black, true, 0.5f);
				// Stops any tween on the level object before the dive rotation starts.
				iTween.Stop(BlockLevel.BL.gameObject);
				yield return new WaitForSeconds(1f);

				// Commander announces the landing
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.HideBubble(speechBubbleComputer);
				ScriptUtils.PrepareBubble(speechBubble1,
					MsgUtils.I.Msg("ship.tutorial.commander.landing")
					);
				while (!ScriptUtils.BubbleFinished(speechBubble1) ) yield return null;
				ScriptUtils.HideBubble(speechBubble1);

				// Starts the 65-second background blend while the ship begins its descent.
				StartCoroutine("FadeInWorld");
				shake.Stop();
				shake = Shake.Create(Camera.main.gameObject,0.005f,-0.0001f,SHAKE_TYPE.TWO_D);
				yield return new WaitForSeconds(0.5f);

				// spaceship dives down
				iTween.RotateTo(BlockLevel.BL.gameObject, iTween.Hash ( "z", 10, "time", 16.5f, "easetype", "easeInOutQuad" ) );

				speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
				ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.captain.defendwutzi"));

				yield return new WaitForSeconds(2f);

				commander.g.b.SetPos(36,14);
				commander.g.MoveRight();

				// Captain: 1 unit left over 4s, a drop of 3 units in 0.3s after 4s, a step sound,
				// then 6 units left over 3s.
				iTween.MoveBy(captain.gameObject, iTween.Hash ( "x", -1, "time", 4f, "easetype", "easeInQuad" ) );
				yield return new WaitForSeconds(2f);
				// Captain flees down
				yield return new WaitForSeconds(2f);
				iTween.MoveBy(captain.gameObject, iTween.Hash ( "y", -3, "time", 0.3f, "easetype", "easeInQuad" ) );
				ScriptUtils.HideBubble(speechBubble2);
				yield return new WaitForSeconds(0.3f);
				SoundManager.I.PlaySound(SOUND_ID.GunStep,SOUND_ID.GunStep_vol);
				yield return new WaitForSeconds(0.05f);
				iTween.MoveBy(captain.gameObject, iTween.Hash ( "x", -6, "time", 3f, "easetype", "easeInQuad" ) );
				yield return new WaitForSeconds(1f);
				speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
				ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.captain.sliding"));
				yield return new WaitForSeconds(0.5f);

				captain.SetEyeFrame(FRAME_EYES.OFF);
				yield return new WaitForSeconds(1.5f);

				ScriptUtils.HideBubble(speechBubble2);
				captain.StopRunAni();
				SoundManager.I.PlaySound(SOUND_ID.Blop,SOUND_ID.Blop_vol);
				// Snaps the captain into the hole pose: rotated 20 degrees, fixed local position,
				// scale 1.1.
				captain.transform.Rotate( new Vector3( 0, 0, 20f ), Space.World );
				captain.transform.localPosition = new Vector3(28.75f,6.25f,-0.0004f);
				captain.transform.localScale = new Vector3(1.1f,1.1f,1f);

				sparks.Stop();
				SpaceshipLight.StopRedAlert();
				SoundManager.SM.StopSound(SOUND_ID.Alert,0.5f);
				SoundManager.SM.PlaySound(SOUND_ID.Bing,SOUND_ID.Bing_vol);
				yield return new WaitForSeconds(1f);
				speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
				ScriptUtils.PrepareBubble(speechBubble2,MsgUtils.I.Msg("ship.tutorial.captain.inhole"));
				yield return new WaitForSeconds(2f);
				ScriptUtils.HideBubble(speechBubble2);

				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
				ScriptUtils.PrepareBubble(speechBubble1,MsgUtils.I.Msg("ship.tutorial.commander.inhole"));
				yield return new WaitForSeconds(5f);

				bool fadeOutComplete2 = false;
				CameraFade.StartAlphaFade(Color.black, false, 0.5f,0f,delegate {
					fadeOutComplete2 = true;
				});
				while (!fadeOutComplete2) yield return null;

				// Fades back in with zero duration, so the screen returns at once after the
				// half-second fade to black.
				CameraFade.StartAlphaFade(Color.black, true, 0f);
				shake.Stop();
				yield return new WaitForSeconds(0.5f);

				GunUtils.I.FindByLabel("Player").DeactivateInfos();
				StartCoroutine ( FadeIn(GameObject.Find("CargoFGTex").gameObject,shipFadeTime ) ) ;
				StartCoroutine ( FadeIn(GameObject.Find("CargoFGTex2").gameObject,shipFadeTime ) ) ;
				// Disable Emos
				ScriptUtils.HideBubble(speechBubble1);
				ScriptUtils.HideBubble(speechBubble2);

				// Spaceship Falls further down
				iTween.RotateTo(BlockLevel.BL.gameObject, iTween.Hash ( "z", -16, "time", 4, "easetype", "easeInQuad" ) );
				iTween.MoveBy(BlockLevel.BL.gameObject, iTween.Hash ( "y", -30, "time", 8f, "easetype", "linear" ) );
				Camera.main.transform.position = new Vector3(31.14927f,2f,-45.388f);
				Camera.main.orthographicSize = 22.25f;
				shake = Shake.Create(Camera.main.gameObject,0.3f,-0.0005f,SHAKE_TYPE.TWO_D);

				// The star field is paused and moved 10 units along x over 10 seconds.
				StarFieldGame.INSTANCE.Pause();
				iTween.MoveBy(StarFieldGame.INSTANCE.gameObject,iTween.Hash ( "x", 10, "time", 10, "easetype", "linear" ) );
				CameraFade.StartAlphaFade(Color.black, true, 2f);
				yield return new WaitForSeconds(2.5f);

				// Init Intro Earth Fly
				Worldmap.showIntroFly = true;

				SoundManager.SM.FadeOutMusic();
				// Music and the intro sound fade out over 2 seconds. WorldmapScene loads from the
				// callback once the 2-second fade to black ends.
				SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.SpaceshipIntro),0f,2f);
				CameraFade.StartAlphaFade(Color.black, false, 2f, 0f, delegate {
					Application.LoadLevel("WorldmapScene");
				});
		}
	}
}
