using UnityEngine;
using System.Collections;

// Base of the level scripts (SpaceShip, StoneVillage, Training): shared characters and bubbles,
// handlers and notices. A level's map names its script class (BlockLevel adds it by name).
public class CoreScript : MonoBehaviour {

	// Set in the base Awake, so the notices of Gun and GunUtils reach every level script (SpaceShip
	// has an I of its own).
	public static CoreScript I;

	public Gunchar captain, commander, player;
	public BoardComputer computer;
	public Wutzi wutzi;
	public CleanBot cleanBot;
	public GameObject speechBubble1, speechBubble2, speechBubbleComputer, speechBubble4;
	public Vector3[] camCheckpoints;
	// True while CamFlight moves the camera.
	public bool camAnimationRunning;
	public bool scriptInAction;
	public bool lockComputerPosUpdate;
	// Row the computer hovers at: seven rows above the player's start, so its third drone (two rows
	// lower) starts above the stone village's rocks.
	public int computerStartY;
	// Runs after the player confirms a ComputerSays bubble.
	public System.Action confirmationCallback;
	public BackgroundIsland island;
	public int round;

	int camFlightId;

	//called at the end of Awake(), Start() and Update()
	public virtual void AwakeHandler() {
	}

	public virtual void StartHandler() {
	}

	public virtual void UpdateHandler() {
	}

	public virtual void NoticeCollectItem(ITEM item) {
	}

	public virtual void NoticeNextRound(int round) {
	}

	public virtual void NoticeEnemyActivation(Gun gun) {
	}

	public virtual void NoticeGunHit(Gun gun) {
	}

	public virtual void NoticeGunRemoved(string label) {
	}

	public virtual void OnGameSimModeChangedEvent(GameSim.ModeChangeEvent m) {
	}

	void Awake() {
		I = this;
		AwakeHandler();
	}

	// The shared characters and bubbles are found before the level script starts.
	void Start() {
		if (GunUtils.I != null) {
			player = Gunchar.FindByLabel("Player");
		}
		computer = BoardComputer.I;
		if (player != null) {
			computerStartY = player.GetGY() + 7;
		}
		speechBubble1 = GameObject.Find("SpeechBubble1");
		speechBubble2 = GameObject.Find("SpeechBubble2");
		speechBubbleComputer = GameObject.Find("SpeechBubble3");
		speechBubble4 = GameObject.Find("SpeechBubble4");
		ScriptUtils.InitBubble(speechBubble1, player != null ? player.gameObject : null);
		ScriptUtils.InitBubble(speechBubble2, null);
		ScriptUtils.InitBubble(speechBubbleComputer, computer != null ? computer.gameObject : null);
		ScriptUtils.InitBubble(speechBubble4, null);
		StartHandler();
	}

	void Update() {
		UpdateHandler();
	}

	public void StartLevel() {
		BlockLevel.BL.StartLevel();
	}

	// Flies the camera along x ("x" to the right, "-x" to the left) to target.x at speed units a
	// second; a new flight replaces a running one.
	public void CamFlight(Vector3 target, float speed, string axis) {
		camFlightId++;
		camAnimationRunning = true;
		StartCoroutine(CamFlightUpdate(camFlightId, target.x, speed, axis.StartsWith("-") ? -1f : 1f));
	}

	IEnumerator CamFlightUpdate(int id, float toX, float speed, float dir) {
		Transform cam = Camera.main.transform;
		while (id == camFlightId && dir * (toX - cam.position.x) > 0) {
			Vector3 pos = cam.position;
			pos.x += dir * speed * Time.deltaTime;
			if (dir * (toX - pos.x) < 0) {
				pos.x = toX;
			}
			cam.position = pos;
			yield return null;
		}
		if (id == camFlightId) {
			camAnimationRunning = false;
		}
	}

	// The computer flies above the player unless a script flight holds it.
	public void UpdateComputerPos() {
		if (lockComputerPosUpdate || computer == null || player == null) {
			return;
		}
		if (computer.GetGX() != player.GetGX()) {
			computer.FlyToX(player.GetGX());
		}
	}

	// The computer says the text of msgKey; confirmationCallback runs once the bubble is done.
	public void ComputerSays(string msgKey, bool confirm, GuiSpeechBubble.TipMode tip) {
		ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg(msgKey), tip, computer.gameObject, GuiSpeechBubble.Mode.BLUE, confirm);
		StartCoroutine(ComputerSaysUpdate());
	}

	IEnumerator ComputerSaysUpdate() {
		while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
		ScriptUtils.HideBubble(speechBubbleComputer);
		if (confirmationCallback != null) {
			System.Action callback = confirmationCallback;
			confirmationCallback = null;
			callback();
		}
	}

	public void CreateBackgroundIsland(int frame, Vector3 pos) {
		island = BackgroundIsland.Create(frame);
		island.transform.position = pos;
	}

	public IEnumerator FadeIn(GameObject go, float seconds) {
		return Fade(go, 0f, 1f, seconds);
	}

	public IEnumerator FadeOut(GameObject go, float seconds) {
		return Fade(go, 1f, 0f, seconds);
	}

	IEnumerator Fade(GameObject go, float from, float to, float seconds) {
		float t = 0f;
		while (t < seconds && go != null) {
			go.SetAlpha(Mathf.Lerp(from, to, t / seconds));
			t += Time.deltaTime;
			yield return null;
		}
		if (go != null) {
			go.SetAlpha(to);
		}
	}
}
