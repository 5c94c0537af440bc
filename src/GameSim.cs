using UnityEngine;

// The round loop of GameScene: block falling, pillowing, aiming and firing, gun moves, next round.
public class GameSim : MonoBehaviour {

	// Sent to the level script when the mode changes.
	public class ModeChangeEvent {
		public MODE newMode;
	}

	public static GameSim I;

	public MODE mode;
	public MODE nextMode;
	public int numMovesPerRound;
	public int numBlocksPerRound;
	public Vector2 movingDir;
	public bool readyForNextRound;
	public bool stayInShotMode;

	bool introStarted;

	void Awake() {
		I = this;
	}

	// BlockLevel calls this once the grids and the map's properties are read.
	public void InitLevel() {
		BlockField.I.CreateLevel();
	}

	// The flight is over (or a script starts play): the first round may begin unless a script set a mode.
	public void StartLevel() {
		StartIntro();
		GunUtils.I.introMode = false;
		if (mode == MODE.MODE_NULL) {
			mode = MODE.MODE_NEXTROUND;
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

	public void InitNewSequence() {
	}

	public void UpdateMode() {
	}

	public void AddNextBlock() {
	}

	public void BlockIsFinish() {
	}

	public void CanSwitchToBlockMode() {
	}

	public void RequestPillowing() {
	}

	public void InitAimGuns() {
	}

	public void InitFireGuns() {
	}

	// Seconds of one move step.
	public float GetModeTime() {
		return 0f;
	}
}
