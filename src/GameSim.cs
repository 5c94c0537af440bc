using UnityEngine;

/// <summary>
/// The round loop of GameScene. A round: NEXTROUND -> SET_BLOCKS (the next piece) -> BLOCK_FALL (it
/// falls and lands) -> PROCESS_PILLOWING, again from SET_BLOCKS while pieces are left -> aiming (mode
/// WAIT) -> PROCESS_BULLETS after Action -> PROCESS_PILLOWING -> MOVE_GUNS -> NEXTROUND. WAIT goes on
/// to nextMode unless that is WAIT too, so a level script holds the loop with mode and nextMode WAIT
/// and may set mode itself; while BlockField.objectsToWait is not empty no mode moves on.
/// </summary>
public class GameSim : MonoBehaviour {

	// Sent to the level script when the mode changes.
	public class ModeChangeEvent {
		public MODE newMode;
	}

	public static GameSim I;

	// Seconds a piece takes to fall one row, and of one step of the other modes.
	public static float BLOCK_FALL_TIME = 0.4f;
	public static float STEP_TIME = 0.15f;
	// A gun still busy after this many seconds no longer holds the loop.
	public static float MAX_BUSY_TIME = 3f;

	public MODE mode;
	public MODE nextMode;
	public int numMovesPerRound = 3;
	public int numBlocksPerRound = 1;
	public Vector2 movingDir;
	public bool readyForNextRound = true;
	public bool stayInShotMode;
	public int round;

	BlockPhysic physic;
	bool introStarted;
	// The mode of the last change seen, so a mode set by a level script is noticed too.
	MODE lastMode;
	// Pieces still to come this round.
	int blocksLeft;
	// Between InitAimGuns and InitFireGuns.
	bool aiming;
	// The pillowing follows the shots, not a landing.
	bool afterShots;
	float stepTimer;
	float busySince;
	// Something burnt (TNT) while a level script held the loop (mode and nextMode WAIT): once it is
	// gone the field settles in PROCESS_PILLOWING, then the hold goes on (SpaceShip waits for that).
	bool holdBurnt;
	bool resumeHold;

	void Awake() {
		I = this;
		physic = gameObject.AddComponent<BlockPhysic>();
		// A level's script may lock the safe; the lock is static, so it must not outlast its level.
		ItemBar.safeIsLocked = false;
	}

	// BlockLevel calls this once the grids and the map's properties are read. The safe shows what it
	// held when the last level was left (before the item bars move in, which would stop its move).
	public void InitLevel() {
		BlockField.I.CreateLevel();
		ItemBar.SAFE.ShowSafe();
	}

	// The flight is over (or a script starts play): the first round may begin unless a script set a
	// mode.
	public void StartLevel() {
		StartIntro();
		GunUtils.I.introMode = false;
		if (mode == MODE.MODE_NULL) {
			SetMode(MODE.MODE_NEXTROUND);
		}
	}

	// Called every frame of the intro's second half: the player's characters wake, once.
	public void StartIntro() {
		if (introStarted) {
			return;
		}
		introStarted = true;
		foreach (Gun g in GunUtils.I.guns) {
			if (g.isPlayer) {
				g.Activate();
			}
		}
	}

	void Update() {
		if (mode != lastMode) {
			ModeChanged();
		}
		stepTimer += Time.deltaTime;
		bool step = stepTimer >= GetModeTime();
		if (step) {
			stepTimer = 0f;
			// Requested pillowing goes on in every mode, also while the loop is held.
			if (physic.IsPillowing()) {
				physic.Check();
			}
			// A gun sped up by an item walks its further steps on its own.
			Gun speedGun = GunUtils.I.speedGun;
			if (speedGun != null && !speedGun.busy) {
				speedGun.NextSpeedStep();
			}
		}
		// An object destroyed while it held the loop (a gunner shot while aiming) holds it no more.
		BlockField.I.objectsToWait.RemoveAll(go => go == null);
		if (BlockField.I.objectsToWait.Count > 0) {
			holdBurnt |= mode == MODE.MODE_WAIT && nextMode == MODE.MODE_WAIT && !aiming;
			return;
		}
		switch (mode) {
			case MODE.MODE_WAIT:
				if (nextMode != MODE.MODE_WAIT) {
					UpdateMode();
				} else if (holdBurnt && !aiming) {
					SetMode(MODE.MODE_PROCESS_PILLOWING);
					resumeHold = true;
				}
				break;
			case MODE.MODE_NEXTROUND:
				if (readyForNextRound) {
					InitNewSequence();
					UpdateMode();
				}
				break;
			case MODE.MODE_SET_BLOCKS:
				SetBlocks();
				break;
			case MODE.MODE_BLOCK_FALL:
				if (step) {
					BlockFallStep();
				}
				break;
			case MODE.MODE_PROCESS_BULLETS:
				BulletsStep();
				break;
			case MODE.MODE_PROCESS_PILLOWING:
				if (step) {
					PillowingStep();
				}
				break;
			case MODE.MODE_MOVE_GUNS:
				if (step) {
					MoveGunsStep();
				}
				break;
		}
	}

	void SetMode(MODE m) {
		mode = m;
		ModeChanged();
	}

	/// <summary>
	/// Input stops between modes; the new mode starts its own, the round counts on at NEXTROUND and
	/// the level script hears of the change.
	/// </summary>
	void ModeChanged() {
		lastMode = mode;
		busySince = Time.time;
		holdBurnt = false;
		resumeHold = false;
		stepTimer = 0f;
		InputGame.I.StopInput();
		if (aiming && mode != MODE.MODE_WAIT) {
			StopAiming();
		}
		if (mode == MODE.MODE_BLOCK_FALL) {
			InputGame.I.StartBlockFallInput();
		} else if (mode == MODE.MODE_PROCESS_PILLOWING) {
			RequestPillowing();
		} else if (mode == MODE.MODE_MOVE_GUNS) {
			BlockField.I.currentMoveCounter = numMovesPerRound;
		} else if (mode == MODE.MODE_NEXTROUND) {
			round++;
			ScrollWithPlayer();
			if (CoreScript.I != null) {
				CoreScript.I.NoticeNextRound(round);
			}
		}
		if (CoreScript.I != null) {
			ModeChangeEvent e = new ModeChangeEvent();
			e.newMode = mode;
			CoreScript.I.OnGameSimModeChangedEvent(e);
		}
	}

	/// <summary>
	/// A map wider than the window scrolls on with the player: at a new round the window, and the
	/// camera with it, moves right so the player stands a quarter into it, at most to the map's end.
	/// The space ship's script places its window itself.
	/// </summary>
	void ScrollWithPlayer() {
		Gun player = GunUtils.I.FindByLabel("Player");
		if (player == null || GameManager.GM.currentMap == MAP_ID.SPACE_SHIP) {
			return;
		}
		int x = Mathf.Min(player.GetGX() - BlockField.GetGridWidth() / 4, BlockLevel.grid.GetLength(0) - BlockField.GetGridWidth());
		if (x > BlockField.GetGridX()) {
			Camera.main.transform.position += new Vector3(x - BlockField.GetGridX(), 0, 0);
			BlockField.gridPos.x = x;
		}
	}

	/// <summary>
	/// A new sequence of numBlocksPerRound pieces; UpdateMode then starts it.
	/// </summary>
	public void InitNewSequence() {
		blocksLeft = numBlocksPerRound;
		nextMode = MODE.MODE_SET_BLOCKS;
	}

	// The current mode is done: on to nextMode.
	public void UpdateMode() {
		SetMode(nextMode);
	}

	// Queues a new piece (BlockField.nextBlockShape when set) in the inventory bar, so it comes next.
	public void AddNextBlock() {
		BlockField.I.AddNextBlock();
	}

	// The falling piece went into the safe: it does not count, the next one comes.
	public void BlockIsFinish() {
		if (mode == MODE.MODE_BLOCK_FALL) {
			blocksLeft++;
			SetMode(MODE.MODE_SET_BLOCKS);
		}
	}

	// A piece came back from the safe while the player aims: it falls now.
	public void CanSwitchToBlockMode() {
		if (aiming && mode == MODE.MODE_WAIT) {
			SetMode(MODE.MODE_SET_BLOCKS);
		}
	}

	public void RequestPillowing() {
		physic.RequestPillowing();
	}

	/// <summary>
	/// The gun part: the player's guns reloaded and unmuted, the crosshair on the leftmost of them,
	/// the trajectories drawn and the aiming input started. Without a player gun that can aim the
	/// others fire at once.
	/// </summary>
	public void InitAimGuns() {
		aiming = true;
		GunUtils.I.ResetMutes();
		GunUtils.I.ReloadGuns();
		GunUtils.I.ActivateGunchars();
		GunUtils.I.lockTrajectories = false;
		GunUtils.I.InitFireGuns();
		if (GunUtils.I.crosshair != null) {
			GunUtils.I.RemoveCrosshair();
		}
		GunUtils.I.InitCrosshair();
		GunUtils.I.DrawTrajectories();
		InputGame.I.StartGunAimInput();
		if (GunUtils.I.current == null) {
			InitFireGuns();
		}
	}

	/// <summary>
	/// Action (or muting the selected gun): every gun ready to act takes its turn in PROCESS_BULLETS;
	/// the first shot leaves at once.
	/// </summary>
	public void InitFireGuns() {
		GunUtils.I.InitFireGuns();
		SetMode(MODE.MODE_PROCESS_BULLETS);
		if (GunUtils.I.PrepareNextGun()) {
			GunUtils.I.StartAction();
		}
	}

	// Seconds of one move step.
	public float GetModeTime() {
		return (mode == MODE.MODE_BLOCK_FALL) ? BLOCK_FALL_TIME : STEP_TIME;
	}

	void StartAiming() {
		SetMode(MODE.MODE_WAIT);
		nextMode = MODE.MODE_WAIT;
		InitAimGuns();
	}

	void StopAiming() {
		aiming = false;
		if (Crosshair.I != null) {
			Crosshair.I.Hide();
		}
		GunUtils.I.RemoveTrajectories();
	}

	// The next piece, once no entry flies into an item bar any more (it may be the one to come).
	void SetBlocks() {
		if (ItemBar.objectsToWait != null) {
			ItemBar.objectsToWait.RemoveAll(go => go == null);
			if (ItemBar.objectsToWait.Count > 0) {
				return;
			}
		}
		if (BlockField.currentBlock == null) {
			blocksLeft--;
			BlockField.I.NextBlock();
		}
		SetMode(MODE.MODE_BLOCK_FALL);
	}

	// One row down; a piece that can't fall lands (with secure insertion, once Action secured it).
	void BlockFallStep() {
		DropBlock db = BlockField.currentBlock;
		if (db == null) {
			SetMode(MODE.MODE_SET_BLOCKS);
		} else if (BlockField.I.CanMove(0, -1)) {
			BlockField.I.MoveDown();
		} else if (BlockField.I.useSecureInsertion && !db.secured) {
			if (!BlockField.I.waitingForSecureInsertion) {
				BlockField.I.waitingForSecureInsertion = true;
				db.StartBlinking();
			}
		} else if (BlockField.I.Land()) {
			afterShots = false;
			SetMode(MODE.MODE_PROCESS_PILLOWING);
		}
	}

	// Each gun ready to act in turn, the next one once no bullet flies.
	void BulletsStep() {
		if ((Bullet.bullets != null && Bullet.bullets.Count > 0) || GunsBusy()) {
			return;
		}
		if (GunUtils.I.PrepareNextGun()) {
			GunUtils.I.StartAction();
			return;
		}
		afterShots = true;
		SetMode(MODE.MODE_PROCESS_PILLOWING);
	}

	/// <summary>
	/// Blocks fall (BlockPhysic, in Update) and characters fall or clash until nothing moves; then the
	/// next piece, the aiming, or after the shots the moves (or aiming again in stayInShotMode).
	/// </summary>
	void PillowingStep() {
		bool moved = GunUtils.I.UpdateGunPos(GUN_UPDATE.BOTH);
		if (moved || physic.IsPillowing() || GunsBusy()) {
			return;
		}
		if (resumeHold) {
			SetMode(MODE.MODE_WAIT);
		} else if (afterShots) {
			afterShots = false;
			if (stayInShotMode) {
				StartAiming();
			} else {
				SetMode(MODE.MODE_MOVE_GUNS);
			}
		} else if (blocksLeft > 0 || !ItemBar.INVENTAR.IsEmpty()) {
			SetMode(MODE.MODE_SET_BLOCKS);
		} else {
			StartAiming();
		}
	}

	// BlockField.currentMoveCounter steps of the characters, each once they stand; then the enemies
	// in range wake and aim.
	void MoveGunsStep() {
		if (GunsBusy() || GunUtils.I.UpdateGunPos(GUN_UPDATE.BOTH)) {
			return;
		}
		if (BlockField.I.currentMoveCounter > 0) {
			BlockField.I.currentMoveCounter--;
			GunUtils.I.MoveGuns();
			return;
		}
		GunUtils.I.ActivateEnemies();
		GunUtils.I.AdjustAims();
		SetMode(MODE.MODE_NEXTROUND);
	}

	bool GunsBusy() {
		if (!GunUtils.I.IsBusy()) {
			busySince = Time.time;
			return false;
		}
		return Time.time - busySince < MAX_BUSY_TIME;
	}

	// The safe's contents go with the player to the next level (GameScene is left or loaded anew).
	void OnDestroy() {
		if (ItemBar.SAFE == null || SaveGame.SG == null) {
			return;
		}
		SafeObject[] safe = SaveGame.SG.GetSafe();
		for (int i = 0; i < ItemBar.SAFE.safeData.Length; i++) {
			ItemBarBlock ibb = ItemBar.SAFE.safeData[i];
			safe[i] = (ibb != null) ? new SafeObject(ibb.type, ibb.tileID, ibb.shape) : null;
		}
		SaveGame.SG.Save();
	}
}
