/*
 * Runs one scripted level as a chain of cutscene coroutines on top of the turn-based block game.
 * StartHandler finds the characters, sets the camera checkpoints, locks the safe and secure
 * insertion, and starts an intro routine. NoticeNextRound then starts scripts on set rounds: the
 * safe tutorial, finding Wutzi, secure insertion, computer flights, and finding the captain.
 * OnGameSimModeChangedEvent starts the enemy dialogues, steers the floating computer by column,
 * and notices when the sleeping captain falls. The scripts share scriptInAction, isSafeTutRunning
 * and BlockField.I.objectsToWait, which hold back gameplay while a dialogue runs. Each coroutine
 * is started by its string name so StopCoroutine with the same name can find it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoneVillage : CoreScript {


	/// <summary>
	/// Column offset from the base camera position to the second checkpoint; the third checkpoint
	/// is 12 further, so with 65 the checkpoints sit at +0, +65 and +77 in x.
	/// </summary>
	private int endingPos = 65;

	/// <summary>
	/// The three gundian references are looked up by label in StartHandler; owl stays null until
	/// the owl fight in ScriptCaptainSaved creates it.
	/// </summary>
	private Gundian gundian;
	private Gundian gundian2;
	private Gundian gundian3;
	private Owl owl;

	private bool safeTutFinished;
	/// <summary>
	/// True while ScriptSafeTut runs; OnGameSimModeChangedEvent then skips CheckActivatedEnemies,
	/// so no gundian dialogue can overlap the tutorial.
	/// </summary>
	private bool isSafeTutRunning;
	/// <summary>
	/// The Found flags are set by NoticeEnemyActivation. The matching Done flags make
	/// CheckActivatedEnemies start each gundian script at most once.
	/// </summary>
	private bool gundianFound;
	private bool gundianDone;
	private bool gundian2Found;
	private bool gundian2Done;
	/// <summary>
	/// Set once the player passes column 75 in a round. From then on every mode change runs the
	/// captain-falling check.
	/// </summary>
	private bool captainFound;
	/// <summary>
	/// Captain's grid row recorded when ScriptCaptainFound starts; a different row later means the
	/// captain has dropped.
	/// </summary>
	private int captainYPos;




	
	public StoneVillage() : base () {
	}
	

	public override void AwakeHandler() {

	}


	/// <summary>
	/// Order matters: references must be resolved before UpdateRoutine starts, because it uses
	/// captain at once and computer right after creation. The three locks set here are released by
	/// ScriptSafeTut and ScriptSecureInsertion, or all at once on a restart in UpdateRoutine.
	/// </summary>
	public override void StartHandler() {




		// GameObject.Find returns null when no object has this exact name, and GetComponent on
		// that throws, so Wutzi must already be spawned when Start runs.
		wutzi = GameObject.Find("Wutzi(Clone)").GetComponent<Wutzi>();
		captain = GunUtils.I.FindByLabel("Crew_Captain").GetComponent<Gunchar>();
		gundian = GunUtils.I.FindByLabel("Gundian").GetComponent<Gundian>();
		gundian2 = GunUtils.I.FindByLabel("Gundian2").GetComponent<Gundian>();
		gundian3 = GunUtils.I.FindByLabel("Gundian3").GetComponent<Gundian>();

		camCheckpoints = new Vector3 [] {

			BlockLevel.cameraPos + new Vector3(0,0,0),
			BlockLevel.cameraPos + new Vector3(endingPos,0,0),
			BlockLevel.cameraPos + new Vector3(endingPos+12,0,0)

		};



		// The camera starts on the first checkpoint; ScriptCaptainSaved later flies it to the
		// third one.
		Camera.main.transform.position = camCheckpoints[0];

		BlockField.I.useSecureInsertion = false;
		ItemBar.safeIsLocked = true;
		InputGame.I.action2Locked = true;

		// Started by name so the routine's own StopCoroutine call uses the same string.
		StartCoroutine("UpdateRoutine");


	}
	




	/// <summary>
	/// Plays one of three scripted computer flights. Each moves along x first, then chains the y
	/// move in onFlyFinishCallback. Case 1 replaces that callback again inside itself, so the last
	/// step (sunglasses, happy mood, looking at Wutzi) fires only after the y leg ends. An unknown
	/// step only sets the lock.
	/// </summary>
	void ComputerFlight(int step) {

		// The lock is cleared in OnGameSimModeChangedEvent when Wutzi reaches column 55 or the
		// player reaches column 69.
		lockComputerPosUpdate = true;

		switch (step) {

			// Started by NoticeNextRound on round 7.
			case 1:
			computer.FlyToX(36);
			computer.onFlyFinishCallback = () => {
				computer.FlyToY(7);
				computer.onFlyFinishCallback = () => { 
					computer.SetSunglassesUp();
					computer.SetMood(BoardComputer.MOOD.HAPPY);
					ComputerLooksToWutzi();
				};
			};
			break;

			// Started when Wutzi stands on column 45.
			case 2:
			computer.FlyToX(51);
			computer.LookAt(BoardComputer.EYEPOS.CENTER);
			computer.onFlyFinishCallback = () => {
				ComputerLooksToWutzi();
				computer.FlyToY(10);
			};
			break;


			// Started when the computer stands on column 58.
			case 3:
			computer.FlyToX(65);
			computer.LookAt(BoardComputer.EYEPOS.CENTER);
			computer.onFlyFinishCallback = () => {
				ComputerLooksToWutzi();
				computer.FlyToY(15);
			};
			break;


		}
	}

	/// <summary>
	/// Picks the computer's eye direction from Wutzi's column compared with the computer's column
	/// plus one, with a dead zone of two columns each side. Example: computer at 40 gives a centre
	/// of 41; Wutzi at 38 looks LEFT, 39 to 43 looks CENTER, and 44 looks RIGHT.
	/// </summary>
	void ComputerLooksToWutzi() {

		int computerx = computer.GetGX()+1;
		int wutzix = wutzi.GetGX();
		int d = 2;

		if (wutzix < computerx-d) {
			computer.LookAt(BoardComputer.EYEPOS.LEFT);
		}
		else if (wutzix >= computerx-d && wutzix <= computerx + d) {
			computer.LookAt(BoardComputer.EYEPOS.CENTER);
		}
		else {
			computer.LookAt(BoardComputer.EYEPOS.RIGHT);
		}

	}
	


	/// <summary>
	/// Reacts to game phase changes. On a new round it may start a gundian dialogue. On the
	/// move-guns phase it runs the column-based computer triggers. After the captain is found,
	/// every phase change also checks whether he has fallen.
	/// </summary>
	public override void OnGameSimModeChangedEvent (GameSim.ModeChangeEvent m) {

		bool newEnemiesFound = false;

		// Gundian dialogues only start between rounds and never while another script or the safe
		// tutorial holds the scene.
		if (!scriptInAction && !isSafeTutRunning && m.newMode == MODE.MODE_NEXTROUND) {
			newEnemiesFound = CheckActivatedEnemies();
		}


		if (m.newMode == MODE.MODE_MOVE_GUNS) {


			// if computer is at right position
			if (computer.GetGX() == 58) {
				lockComputerPosUpdate = true;
				// Starts the third leg (x 65, then y 15). Once the computer reaches 65 it is off
				// column 58, so this branch stops matching.
				ComputerFlight(3);
			}

			UpdateComputerPos();

			// While a scripted flight holds the lock, the eyes follow Wutzi every move phase.
			if (lockComputerPosUpdate) {
				ComputerLooksToWutzi();
			}


			// Exact column checks, so each trigger fires only in a phase where Wutzi ends exactly
			// on that column.
			if (wutzi.GetGX() == 45) {
				ComputerFlight(2);
			}
			else if (wutzi.GetGX() == 55){
				lockComputerPosUpdate = false;
			}


			if (player.GetGX() == 69) {
				lockComputerPosUpdate = false;

			}
			
			// change sunflight dir
			else if (player.GetGX() == 54) {
				// Toggles on every move phase in which the player stands on column 54, so stopping
				// there twice turns the sun back.
				Sun.I.ToggleDir();
			}



		}


		// captain falling

		if (captainFound) {
			
			
			// Detects the fall. The captain is still in sleeping state, is no longer on the row
			// stored by ScriptCaptainFound, and his gun is not active.
			if (captain.isSleeping && captain.g.GetGY() != captainYPos && !captain.g.active) {

				print("FALLING");

				captain.StopSleepingAni();
				captain.g.SetAngle(20);
				captain.StartSitAni();
				captain.SetEyeFrame(FRAME_EYES.DAMAGED);

				// y is the row below the captain. The three hits cover column 90 on that row, plus
				// the column left of the captain on his own row and on the row below. Example:
				// captain at (88, 20) hits (90, 19), (87, 20) and (87, 19).
				int y = captain.GetGY()-1;
				
				KillGreen(90, y);
				KillGreen(captain.GetGX()-1, y+1);
				KillGreen(captain.GetGX()-1, y);
				
				
				// The pillowing request and the user-block clear from column 83 run before the
				// saved cutscene starts, in the same phase change.
				GameSim.I.RequestPillowing();
				
				BlockField.I.ClearUserBlocks(83);
				SoundManager.SM.PlaySound(SOUND_ID.Block, SOUND_ID.Block_vol, false);
				

				
				StartCoroutine("ScriptCaptainSaved");
				
				
			}
			

		}



		
	}




	/// <summary>
	/// Hits a cell for one damage only when it holds a block whose tileID is 7. Empty cells and
	/// other tiles are left alone, so callers can pass any neighbour cell.
	/// </summary>
	void KillGreen(int gx, int gy) {

		if (BlockField.GetCell(gx,gy).type != BLOCK_TYPE.EMPTY && BlockField.GetCell(gx,gy).tileID == 7) {
			BlockField.GetCell(gx,gy).block.GetComponent<Block>().Hit(1, null, false, false);
		}

	}


	
	/// <summary>
	/// An else-if chain, so each round starts at most one event. Rounds 2 and 6 are skipped after a
	/// restart because UpdateRoutine already released their locks. The captain branch is checked on
	/// any round that matched nothing earlier, and captainFound makes it fire once.
	/// </summary>
	public override void NoticeNextRound(int round){
		
		this.round = round;



		if (round == 2 && !GameManager.I.restarted) {
			StartCoroutine("ScriptSafeTut");
		}

		else if (round == 5) {
			StartCoroutine("ScriptWutziFound");
		}

		else if (round == 6 && !GameManager.I.restarted) {
			StartCoroutine("ScriptSecureInsertion");
		}

		else if (round == 7) {
			ComputerFlight(1);
		}

		else if (round == 9) {
			Owl.CreateFlying(new Vector3(1,24,10), 1, 1, true, true);
		}
		
		else if (!captainFound && player.GetGX() > 75) {
			StartCoroutine("ScriptCaptainFound");
			
			captainFound = true;
		}

		
		
	}




	/// <summary>
	/// Only records the find. The dialogue waits for the next new-round phase, through
	/// CheckActivatedEnemies. Gundian3 has no branch here; ScriptGundian2 activates it itself.
	/// </summary>
	public override void NoticeEnemyActivation(Gun gun) {


		if (gun.charType == CHAR_TYPE.GUNDIAN && gun.label == "Gundian") {
			gundianFound = true;
		}
		else if (gun.charType == CHAR_TYPE.GUNDIAN && gun.label == "Gundian2") {
			gundian2Found = true;
		}

	}



	/// <summary>
	/// Starts at most one gundian script per call. If both gundians were found, Gundian1 runs first
	/// and Gundian2 waits for a later new-round phase in which scriptInAction is false again.
	/// Returns true when a script was started.
	/// </summary>
	bool CheckActivatedEnemies() {


		bool result = false;

		if (!gundianDone && gundianFound) {
			StartCoroutine("ScriptGundian1");
			gundianDone = true;
			result = true;
		}

		else if (!gundian2Done && gundian2Found) {
			StartCoroutine("ScriptGundian2");
			gundian2Done = true;
			result = true;
		}


		return result;



	}




	/// <summary>
	/// Compares by reference with the first gundian's gun; hits on any other gun are ignored. HP at
	/// or below zero counts as defeated.
	/// </summary>
	public override void NoticeGunHit(Gun gun) {

		if (gun == gundian.g) {


			if (gun.GetHP() <= 0) {
				computer.SetMood(BoardComputer.MOOD.HAPPY);
				computer.SetSunglassesDown();
				ComputerSays("computer.gundiandone", true, GuiSpeechBubble.TipMode.LEFT);
			}

		}
	}



	/// <summary>
	/// Losing Wutzi ends the attempt; the base-class confirmation callback is set to restart the
	/// level.
	/// </summary>
	public override void NoticeGunRemoved(string label) {


		if (label == "Wutzi") {

			computer.SetMood(BoardComputer.MOOD.SAD);
			ComputerSays("computer.wutzilost", true, GuiSpeechBubble.TipMode.LEFT);

			confirmationCallback = () => {
				GameManager.RestartLevel();
			};

		}

	}








	/// <summary>
	/// Intro sequence. Creates and places the computer, starts the captain's sleeping animation,
	/// then either releases all tutorial locks (restart) or plays the two intro bubbles, and
	/// finally starts the level and sends two bird swarms.
	/// </summary>
	IEnumerator UpdateRoutine() {




		// create computer

		SoundManager.I.PlayAmbient(SOUND_ID.Birds_vol, 0.5f);

		// The computer is created only after this short wait, and it is activated and positioned
		// through a further 0.1 second delayed callback.
		yield return new WaitForSeconds(0.1f);


		computer = BoardComputer.Create(BoardComputer.FRAME.SUNGLASSES);


		GameManager.DelayCallback(0.1f, () => {

			computer.Activate();
			computer.SetPos(9, computerStartY);
			computer.LookAt(BoardComputer.EYEPOS.RIGHT);
			computer.SetMood(BoardComputer.MOOD.PINCHED);
			computer.FlyToX(9);

		});

		// Snoring is muted until ScriptCaptainFound raises this shared volume to 0.4.
		SOUND_ID.Snoring_vol = 0;

		captain.StartSleepingAni();
		
		// Restart

		if (GameManager.I.restarted) {

			// A restart skips the round 2 and round 6 scripts, so this unlocks what those scripts
			// would unlock: safe, second action, and secure insertion.
			InputGame.I.unsafeLocked = false;
			InputGame.I.action2Locked = false;
			ItemBar.safeIsLocked = false;
			ItemBar.SAFE.AniIn();
			BlockField.I.useSecureInsertion = true;

			computer.ShowSunglasses();
			
		}
		
		// first round
		else {

			yield return new WaitForSeconds(2f);

			// Each bubble is polled once per frame until finished, then hidden before the next
			// step.
			ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.intro1"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);

			while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

			ScriptUtils.HideBubble(speechBubbleComputer);

			
			computer.ShowSunglasses();
			

			yield return new WaitForSeconds(1f);
			
			computer.SetMood(BoardComputer.MOOD.HAPPY);

			yield return new WaitForSeconds(0.5f);

			ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.intro2"));

			while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

			ScriptUtils.HideBubble(speechBubbleComputer);


			
			

		}



		// The level starts only after the intro dialogue is done on a first run, or right away on
		// a restart.
		StartLevel();
		
		
		
		SoundManager.I.StopAmbient();
		
		
		yield return new WaitForSeconds(5f);

		Bird.CreateSwarm(new Vector3(-50, 25, 25), BlockField.I.gameObject, 1, 20, 0.7f);
		Bird.CreateSwarm(new Vector3(-60, 25, 25), BlockField.I.gameObject, 1, 20, 0.7f);

		
		
		yield return null;

		StopCoroutine ("UpdateRoutine");
	}



	/// <summary>
	/// Safe tutorial for round 2. Phase one waits until the player puts something into the safe.
	/// Phase two waits until the safe is empty again. Adding this object to objectsToWait holds the
	/// field during the talk, and removing it lets play continue while the player acts.
	/// </summary>
	IEnumerator ScriptSafeTut () {

		isSafeTutRunning = true;

		BlockField.I.objectsToWait.Add(gameObject);

		computer.SetMood(BoardComputer.MOOD.HAPPY);
		
		
		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.safe1"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
		
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) {
		
			// While the first message is open, the falling block is held at row 21; a block at row
			// 20 is pushed back to 21.
			if (BlockField.currentBlock != null && BlockField.currentBlock.GetGY() <= 21)
				BlockField.currentBlock.b.SetGY(21);
		
			yield return null;
		}
		
		computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);

		// The safe opens with unsafeLocked set and keeps it until the second phase.
		InputGame.I.unsafeLocked = true;
		
		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.safe2"));
		
		
		ItemBar.safeIsLocked = false;
		InputGame.I.action2Locked = false;
		ItemBar.SAFE.AniIn();

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		
		ScriptUtils.HideBubble(speechBubbleComputer);

		// Later bubbles, including the tip, show without needing confirmation while the player is
		// free to act.
		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;

		BlockField.I.objectsToWait.Remove(gameObject);


		bool hintShowed = false;
		
		// The tip appears once, after more than 3 seconds with the safe still empty.
		float pressedNothing = Time.timeSinceLevelLoad;
		while (ItemBar.SAFE.IsSafeEmpty()) {

			if (Time.timeSinceLevelLoad - pressedNothing > 3 && !hintShowed) {
				hintShowed = true;
				computer.LookAt(BoardComputer.EYEPOS.RIGHT);
				ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.safe2.tip"));

			}

			// Same hold as above, at row 18, for as long as the safe is empty.
			if (BlockField.currentBlock != null && BlockField.currentBlock.GetGY() <= 18) {
				BlockField.currentBlock.b.SetGY(18);
			}


			yield return null;
		}




		BlockField.I.objectsToWait.Add(gameObject);

		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true; // ..for last message before

		yield return new WaitForSeconds(1f);
		
		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.safe2.done"));
		
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;


		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = false;
		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.safe3"));

		// unsafeLocked is cleared for the second phase; the loop below waits for the safe to be
		// emptied.
		InputGame.I.unsafeLocked = false;
		
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		

		hintShowed = false;
		
		pressedNothing = Time.timeSinceLevelLoad;
		while (!ItemBar.SAFE.IsSafeEmpty()) {
			
			if (Time.timeSinceLevelLoad - pressedNothing > 3 && !hintShowed)
				hintShowed = true;
			
			yield return null;
		}


		speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;

		yield return new WaitForSeconds(0.5f);

		computer.LookAt(BoardComputer.EYEPOS.RIGHT);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.safe3.done"));
		
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		

		BlockField.I.objectsToWait.Remove(gameObject);
		ScriptUtils.HideBubble(speechBubbleComputer);

		

		yield return null;

		// The flag drops one frame after the field is released, and then gundian dialogues may
		// start again.
		isSafeTutRunning = false;


	}



	/// <summary>
	/// First gundian dialogue. It also switches the gundian's shooting on: shot mode and
	/// trajectories unlocked, angle 2, aim adjusted, infos shown. scriptInAction keeps
	/// CheckActivatedEnemies from starting another script meanwhile.
	/// </summary>
	IEnumerator ScriptGundian1() {

		scriptInAction = true;

		BlockField.I.objectsToWait.Add(gundian.gameObject);


		yield return new WaitForSeconds(1);

		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("gundian.contact1"), GuiSpeechBubble.TipMode.RIGHT, gundian.gameObject, GuiSpeechBubble.Mode.PINK, true);

		while (!ScriptUtils.BubbleFinished(speechBubble4)) yield return null;

		ScriptUtils.HideBubble(speechBubble4);



		// [+] start shot mode

		gundian.g.lockShotMode = false;
		GunUtils.I.lockTrajectories = false;
		gundian.g.SetAngle(2);
		gundian.g.DrawTrajectory(false);
		gundian.AdjustAim();
		gundian.g.ActivateInfos(true);


		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.contact1"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
		
		computer.SetSunglassesUp();
		computer.SetMood(BoardComputer.MOOD.ANGRY);

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);


		scriptInAction = false;
		BlockField.I.objectsToWait.Remove(gundian.gameObject);



		BlockField.I.objectsToWait.Remove(gundian.gameObject);

		yield return new WaitForSeconds(1f);


		StopCoroutine("ScriptGundian1");


		yield return null;


	}


	/// <summary>
	/// Round 5 cutscene in which Wutzi appears and a drone delivers a block. The computer
	/// approaches, looks around, and talks, then flies to column 37. The third drone carries the
	/// new block down to the ground and returns, then the player answers and music resumes.
	/// </summary>
	IEnumerator ScriptWutziFound () {

		scriptInAction = true;

		BlockField.I.objectsToWait.Add(gameObject);




		wutzi.Appear();
		wutzi.PlayAniEatSimple();

		SoundManager.I.PlaySound(SOUND_ID.WutziMunching, SOUND_ID.WutziMunching_vol, true);

		// The computer flies to three columns left of Wutzi. The flight is awaited only after the
		// first bubble, so both overlap.
		computer.FlyToX(wutzi.GetGX()-3);
		computer.SetMood(BoardComputer.MOOD.NORMAL);

		SoundManager.I.FadeOutMusic();
		SoundManager.I.PlayAmbient(SOUND_ID.Birds_vol, 0.5f);


		yield return new WaitForSeconds(1f);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.whatisit"), GuiSpeechBubble.TipMode.CENTER, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);




		while (!computer.hasFlightFinished) yield return null;

		computer.SetDepth(5);
		computer.FlyToY(wutzi.GetGY()+1);

		while (!computer.hasFlightFinished) yield return null;



		computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);
		computer.SetSunglassesUp();

		yield return new WaitForSeconds(1f);

		computer.LookAt(BoardComputer.EYEPOS.LEFT_TOP);

		yield return new WaitForSeconds(0.5f);

		computer.LookAt(BoardComputer.EYEPOS.LEFT);
		wutzi.g.TurnLeft();

		yield return new WaitForSeconds(0.5f);

		wutzi.StopAniEatSimple();
		
		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("wutzi.hello"), GuiSpeechBubble.TipMode.LEFT, wutzi.gameObject, GuiSpeechBubble.Mode.PINK, false);
		ScriptUtils.LockBubbleSfx(speechBubble4);

		SoundManager.I.StopSound(SOUND_ID.WutziMunching, 0.5f);

		SoundManager.I.PlaySound(SOUND_ID.WutziBasic, SOUND_ID.WutziBasic_vol, false);


		yield return new WaitForSeconds(0.3f);

		computer.LookAt(BoardComputer.EYEPOS.RIGHT);

		yield return new WaitForSeconds(0.8f);

		computer.SetMood(BoardComputer.MOOD.HAPPY);

		yield return new WaitForSeconds(0.2f);

		ScriptUtils.HideBubble(speechBubble4);



		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.wutzifound"));

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);


		computer.FlyToY(computerStartY);

		yield return new WaitForSeconds(0.8f);

		wutzi.g.TurnRight();

		while (!computer.hasFlightFinished) yield return null;

		computer.LookAt(BoardComputer.EYEPOS.LEFT);
		computer.SetMood(BoardComputer.MOOD.SAD);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.helpwutzi"));

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);
		
		computer.FlyToX(37);
		computer.LookAt(BoardComputer.EYEPOS.RIGHT);

		yield return new WaitForSeconds(1f);

		computer.LookAt(BoardComputer.EYEPOS.CENTER);
		computer.SetMood(BoardComputer.MOOD.NORMAL);


		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.plan"));

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		// This bubble stays open while the drone flies; it is awaited only after the delivery.
		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.tnthelp"));





		// drone flight ------

		yield return new WaitForSeconds(1f);

		computer.DeactivateThirdDrone();

		Drone drone = computer.GetThirdDrone();

		// The block is placed in the grid cell above the next bottom block under the drone, then
		// parented to the drone 0.7 up so it appears carried.
		GameObject tnt = BlockField.I.CreateBlockInGrid(BLOCK_TYPE.STANDARD, 138, drone.GetGX(), BlockField.GetNextBottomBlockFromPos(drone.GetGX(), drone.GetGY())+1);
		tnt.transform.parent = drone.transform;
		tnt.transform.localPosition = new Vector3(0,0.7f,0);

		bool flightFinished = false;

		// Rows between the drone and the ground below it. Example: drone on row 15 with the next
		// bottom block on row 8 gives 7, so it descends 7 rows and later climbs 7.
		int deltaY = drone.GetGY() - BlockField.GetNextBottomBlockFromPos(drone.GetGX(), drone.GetGY());


		drone.FlyBySteps(0, -deltaY, false);
		drone.StartFlyQueue(1f);

		// The local flag is captured by the lambda, which lets the loop below wait for the drone's
		// callback.
		drone.onFlyFinishCallback = () => {

			flightFinished = true;

		};

		while(!flightFinished) yield return null;

		computer.LookAt(BoardComputer.EYEPOS.LEFT);
		computer.SetMood(BoardComputer.MOOD.HAPPY);

		// Re-parenting to the block field leaves the block where the drone set it down.
		tnt.transform.localPosition = new Vector3(0,0,0);
		tnt.transform.parent = BlockField.I.gameObject.transform;

		SoundManager.I.PlaySound(SOUND_ID.Block, SOUND_ID.Block_vol, false);

		yield return new WaitForSeconds(0.5f);


		flightFinished = false;

		drone.FlyBySteps(0, deltaY, false);
		drone.StartFlyQueue(1f);

		drone.onFlyFinishCallback = () => {
			
			flightFinished = true;
			
		};

		while(!flightFinished) yield return null;

		yield return new WaitForSeconds(0.1f);

		computer.ActivateThirdDrone();
		// The carrying drone is removed and the computer's third drone is switched back on.
		drone.g.Remove();



		// drone flight end -------


		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		// Waits for the tnt message that was opened before the drone flight.
		ScriptUtils.HideBubble(speechBubbleComputer);

		ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("player.tntanswer"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);

		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;

		ScriptUtils.HideBubble(speechBubble1);

		computer.FlyToX(player.GetGX());
		computer.LookAt(BoardComputer.EYEPOS.RIGHT);
		yield return new WaitForSeconds(0.5f);
		computer.SetSunglassesDown();
		
		SoundManager.I.FadeInMusic();
		SoundManager.I.StopAmbient();

		scriptInAction = false;
		BlockField.I.objectsToWait.Remove(gameObject);

		yield return new WaitForSeconds(1f);

		StopCoroutine("ScriptWutziFound");


		yield return null;


	}

	/// <summary>
	/// Round 6: two messages explain secure insertion, and only then is it switched on for the
	/// field.
	/// </summary>
	IEnumerator ScriptSecureInsertion () {

		scriptInAction = true;

		BlockField.I.objectsToWait.Add(gameObject);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.secureinsert"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.secureinsert2"));
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);

		BlockField.I.useSecureInsertion = true;

		scriptInAction = false;
		BlockField.I.objectsToWait.Remove(gameObject);

		yield return null;

	}

	/// <summary>
	/// Second gundian encounter, with alternating lines for gundian2, the player and the computer.
	/// Midway it activates gundian3. At the end it enables shooting for both the same way
	/// ScriptGundian1 does for the first, then resumes the music.
	/// </summary>
	IEnumerator ScriptGundian2 () {

		scriptInAction = true;

		BlockField.I.objectsToWait.Add(gundian2.gameObject);

		SoundManager.I.FadeOutMusic();
		SoundManager.I.PlayAmbient(SOUND_ID.Birds_vol, 0.5f);


		yield return new WaitForSeconds(1);
		computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);
		computer.SetMood(BoardComputer.MOOD.NORMAL);

		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("gundian3.contact1"), GuiSpeechBubble.TipMode.RIGHT, gundian2.gameObject, GuiSpeechBubble.Mode.PINK, true);
		while (!ScriptUtils.BubbleFinished(speechBubble4)) yield return null;
		ScriptUtils.HideBubble(speechBubble4);


		ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("player.contactgundian2"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.HideBubble(speechBubble1);

		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("gundian3.answer1"));
		while (!ScriptUtils.BubbleFinished(speechBubble4)) yield return null;
		ScriptUtils.HideBubble(speechBubble4);


		ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("player.answergundian2"));
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.HideBubble(speechBubble1);


		
		computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);

		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("gundian3.answer2"));
		while (!ScriptUtils.BubbleFinished(speechBubble4)) yield return null;
		ScriptUtils.HideBubble(speechBubble4);
		
		// Gundian3 is activated here directly, so NoticeEnemyActivation records no flag for it.
		gundian3.Activate(false);

		yield return new WaitForSeconds(1);
		computer.SetMood(BoardComputer.MOOD.ANGRY);

		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("gundian4.answer1"), GuiSpeechBubble.TipMode.RIGHT, gundian3.gameObject, GuiSpeechBubble.Mode.PINK, true);
		while (!ScriptUtils.BubbleFinished(speechBubble4)) yield return null;
		ScriptUtils.HideBubble(speechBubble4);

		computer.LookAt(BoardComputer.EYEPOS.LEFT);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.insultplayer"), GuiSpeechBubble.TipMode.CENTER, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);

		ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("player.answercomputer"));
		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;
		ScriptUtils.HideBubble(speechBubble1);
		
		gundian2.g.lockShotMode = false;
		GunUtils.I.lockTrajectories = false;
		gundian2.g.SetAngle(2);
		gundian2.g.DrawTrajectory(false);
		gundian2.AdjustAim();
		gundian2.g.ActivateInfos(true);

		gundian3.g.lockShotMode = false;
		GunUtils.I.lockTrajectories = false;
		gundian3.g.SetAngle(2);
		gundian3.g.DrawTrajectory(false);
		gundian3.AdjustAim();
		gundian3.g.ActivateInfos(true);
		
		
		scriptInAction = false;
		SoundManager.I.FadeInMusic();
		SoundManager.I.StopAmbient();
		BlockField.I.objectsToWait.Remove(gundian2.gameObject);
		BlockField.I.objectsToWait.Remove(gundian2.gameObject);

		yield return new WaitForSeconds(1f);
		

		
		computer.SetMood(BoardComputer.MOOD.HAPPY);
		

		StopCoroutine("ScriptGundian2");

	}


	/// <summary>
	/// Starts when the player passes column 75. It records the captain's position for the fall
	/// check, clears user blocks from five columns left of him, and locks trajectories. It brings
	/// Wutzi next to the player, moves the computer near the captain, and explains that he must be
	/// freed. Trajectories and scriptInAction are released at the end.
	/// </summary>
	IEnumerator ScriptCaptainFound () {

		scriptInAction = true;


		int captainpos = captain.GetGX();
		captainYPos = captain.GetGY();


		BlockField.I.objectsToWait.Add(captain.gameObject);

		BlockField.I.ClearUserBlocks(captainpos-5);
		GameSim.I.RequestPillowing();


		Trajectory.locked = true;


		if (wutzi.GetGX() < player.GetGX()) {
			// Only when Wutzi is behind the player: it is moved one column right of the player,
			// onto the next bottom block found from row 16. Example: player at 76 puts Wutzi on
			// column 77.
			wutzi.g.b.SetPos(player.GetGX()+1, BlockField.GetNextBottomBlockFromPos(player.GetGX()+1,16));
		}
		
		SOUND_ID.Snoring_vol = 0.4f;


		SoundManager.I.FadeOutMusic();
		SoundManager.I.PlayAmbient(SOUND_ID.Birds_vol, 0.5f);


		yield return new WaitForSeconds(1f);

		wutzi.g.steps = 2;
		wutzi.g.MoveRight();

		yield return new WaitForSeconds(1f);
		

		ScriptUtils.PrepareBubble(speechBubble4, MsgUtils.I.Msg("wutzi.hello2"), GuiSpeechBubble.TipMode.LEFT, wutzi.gameObject, GuiSpeechBubble.Mode.PINK, false);
		ScriptUtils.LockBubbleSfx(speechBubble4);

		SoundManager.I.PlaySound(SOUND_ID.WutziBasic, SOUND_ID.WutziBasic_vol, false);

		wutzi.AniJump();
		
		yield return new WaitForSeconds(0.3f);

		wutzi.AniJump();

		computer.FlyToY(15);

		yield return new WaitForSeconds(1f);


		while (!computer.hasFlightFinished)	yield return null;

		ScriptUtils.HideBubble(speechBubble4);


		lockComputerPosUpdate = true;

		computer.SetSunglassesUp();
		computer.LookAt(BoardComputer.EYEPOS.RIGHT);
		// The computer moves to seven columns left of the captain while the found message plays,
		// and is awaited after it.
		computer.FlyToX(captainpos-7);
		computer.SetMood(BoardComputer.MOOD.WONDER);

		yield return new WaitForSeconds(1f);


		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.foundcaptain"), GuiSpeechBubble.TipMode.CENTER, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		while (!computer.hasFlightFinished) yield return null;

		computer.SetMood(BoardComputer.MOOD.NORMAL);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.wakeupcaptain"));

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);


		yield return new WaitForSeconds(1f);

		ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("captain.stillsnores"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE_THINK, true);

		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

		ScriptUtils.HideBubble(speechBubble2);


		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.freecaptain"));

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);


		// The computer steps back two columns before play resumes.
		computer.FlyByX(-2, 1);
		computer.SetSunglassesDown();

		Trajectory.locked = false;

		scriptInAction = false;
		BlockField.I.objectsToWait.Remove(captain.gameObject);



		yield return new WaitForSeconds(1f);

		StopCoroutine("ScriptCaptainFound");

	}


	/// <summary>
	/// Started by the fall check. The captain wakes and talks with the player while Wutzi runs to
	/// him. An owl then grabs Wutzi and carries it off toward a background island while the camera
	/// follows. The level fades out into the world map scene.
	/// </summary>
	IEnumerator ScriptCaptainSaved () {

		BlockField.I.objectsToWait.Add(captain.gameObject);

		yield return new WaitForSeconds(0.1f);

		captain.StartSitAni();

		computer.SetMood(BoardComputer.MOOD.HAPPY);
		computer.SetSunglassesUp();
		computer.LookAt(BoardComputer.EYEPOS.RIGHT);

		ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("captain.hitsground"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
		
		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

		ScriptUtils.HideBubble(speechBubble2);


		captain.StopSitAni();
		captain.SetEyeFrame(FRAME_EYES.DEFAULT);



		yield return new WaitForSeconds(0.5f);

		captain.g.TurnLeft();

		yield return new WaitForSeconds(0.5f);


		wutzi.AniJump();

		yield return new WaitForSeconds(0.3f);



		// Steps that stop Wutzi right beside the captain, with 0.25 s waited per step. Example:
		// captain at 88 and Wutzi at 80 gives 7 steps and 1.75 s.
		int walk = captain.GetGX() - wutzi.GetGX() - 1;

		wutzi.g.steps = walk;
		wutzi.g.MoveRight();

		ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("captain.seeswutzi"));

		yield return new WaitForSeconds(walk*0.25f);

		wutzi.StartAniHappy();

		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

		ScriptUtils.HideBubble(speechBubble2);

		wutzi.StopAniHappy();

		wutzi.g.TurnLeft();
		
		ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("player.answercaptain"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);

		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;

		ScriptUtils.HideBubble(speechBubble1);

		wutzi.g.TurnRight();
		

		ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("captain.answerplayer"));

		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

		ScriptUtils.HideBubble(speechBubble2);

		
		computer.FlyByX(4, 1);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.gohome"));
		
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);




	// OWLFIGHT
		
		owl = Owl.CreateFlying(new Vector3(BlockField.GetGridX()-3, 20,-5), 1, 1, false, false);
		
		owl.FlyToX(wutzi.GetGX()-10);
		wutzi.g.TurnLeft();


		computer.LookAt(BoardComputer.EYEPOS.LEFT);

		yield return new WaitForSeconds(1f);

		computer.LookAt(BoardComputer.EYEPOS.RIGHT);

		yield return new WaitForSeconds(2f);

		computer.LookAt(BoardComputer.EYEPOS.LEFT_TOP);

		while (!owl.hasFlightFinished) {
			yield return null;
		}

		yield return new WaitForSeconds(1f);
		
		// flySpeedDiv is changed before each owl leg (14, 10, 8, then 3).
		owl.flySpeedDiv = 14;
		// Dives to one column left of and one row above Wutzi, where the grab happens.
		owl.FlyToXY(wutzi.GetGX()-1, wutzi.GetGY()+1);

		owl.PlayAniAttack();

		yield return new WaitForSeconds(0.3f);

		computer.LookAt(BoardComputer.EYEPOS.LEFT);

		yield return new WaitForSeconds(0.3f);

		computer.LookAt(BoardComputer.EYEPOS.CENTER);

		yield return new WaitForSeconds(0.3f);

		computer.LookAt(BoardComputer.EYEPOS.RIGHT);
		computer.SetMood(BoardComputer.MOOD.SAD);

		while (!owl.hasFlightFinished) yield return null;
		

		wutzi.g.TurnRight();

		yield return new WaitForSeconds(0.1f);

		// Parenting Wutzi to the owl at a fixed local offset makes it move with the owl from now
		// on.
		wutzi.transform.parent = owl.transform;
		wutzi.transform.localPosition = new Vector3(0.186f,	-0.469f, 0.1f);
		wutzi.PlayGrabbedAni();

		SoundManager.I.PlaySound(SOUND_ID.WutziComplain, SOUND_ID.WutziComplain_vol, false);
		SoundManager.I.PlaySound(SOUND_ID.BirdFlyAway, SOUND_ID.BirdFlyAway_vol, false);


		owl.flySpeedDiv = 10;
		owl.FlyToXY(wutzi.GetGX()+15, 20);
		owl.PlayAniLiftOff();



		yield return new WaitForSeconds(1f);


		computer.LookAt(BoardComputer.EYEPOS.RIGHT_TOP);
		computer.SetMood(BoardComputer.MOOD.ANGRY);
		
		captain.g.TurnRight();
		

		// The captain's line stays up without confirmation while the owl flies away; confirmation
		// is required again before his last line.
		speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;


		ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("captain.wutzigone"));




		while (!owl.hasFlightFinished) yield return null;



		CreateBackgroundIsland(13, new Vector3(player.GetGX()+40, 25, 60));
		

		owl.flySpeedDiv = 8;
		owl.FlyToX(BlockField.GetGridWidth()+15);
		owl.PlayAniFlutter();

		computer.FlyByX(10, 1f);

		// The camera flies to the third checkpoint while the owl leaves past the grid's right
		// edge.
		CamFlight(camCheckpoints[2], 4, "x");

		while (!owl.hasFlightFinished) yield return null;


		owl.TurnLeft();
		wutzi.g.TurnLeft();

		owl.flySpeedDiv = 3;

		// The owl is moved 15 to the right and to depth 20, then flies in 3D to a point offset
		// from the island.
		Vector3 owlp = owl.transform.position;
		owlp.z = 20;
		owlp.x += 15;

		owl.transform.position = owlp;
		owl.FlyTo3D(island.transform.position+new Vector3(20,-10,5));




		yield return new WaitForSeconds(1f);
		computer.SetMood(BoardComputer.MOOD.NORMAL);

		ScriptUtils.HideBubble(speechBubble2);

		computer.LookAt(BoardComputer.EYEPOS.RIGHT);

		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg("computer.wutzigone"));

		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;

		ScriptUtils.HideBubble(speechBubbleComputer);




		// Keeps the player's bubble on screen after the camera has moved away from the player.
		speechBubble1.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;

		ScriptUtils.PrepareBubble(speechBubble1, MsgUtils.I.Msg("player.wutzigone"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);

		while (!ScriptUtils.BubbleFinished(speechBubble1)) yield return null;

		ScriptUtils.HideBubble(speechBubble1);





		speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = true;

		ScriptUtils.PrepareBubble(speechBubble2, MsgUtils.I.Msg("captain.savewutzi"));

		while (!ScriptUtils.BubbleFinished(speechBubble2)) yield return null;

		ScriptUtils.HideBubble(speechBubble2);



		// The world map loads in the fade's completion callback. Loading a scene this way destroys
		// this object, so the steps after the long wait run only if no load has happened by then.
		CameraFade.StartAlphaFade(Color.black, false, 4, 0.5f, () => {

			Application.LoadLevel("WorldmapScene");

		});

		SoundManager.I.StopAmbient(3f);



		yield return new WaitForSeconds(100f);



		BlockField.I.objectsToWait.Remove(captain.gameObject);



		
		yield return new WaitForSeconds(1f);

		StopCoroutine("ScriptCaptainSaved");


	}


}
