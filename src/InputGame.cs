/*
 * Turns player input into game actions in two modes, falling blocks and gun aiming. Each mode runs
 * a coroutine that polls held keys on a fixed interval, while UpdateHandler handles key presses
 * and releases every frame. StartBlockFallInput and StartGunAimInput stop any running coroutine
 * and start the matching one, and that coroutine stores its own name in mode. UpdateHandler reads
 * mode to pick the per-frame handler, after running the safe and number-key check. StopInput sets
 * mode to a value that matches neither branch, so per-frame mode handling stops as well.
 */
using UnityEngine;
using System.Collections;

public class InputGame : InputManager {
	
	/// <summary>
	/// Set to the latest instance in AwakeHandler; a second instance would replace it.
	/// </summary>
	public static InputGame I;

	public bool inputEnabled = true;
	/// <summary>
	/// Cleared when Action drops a block or fires the guns. In block-fall mode the 0.1 s coroutine
	/// sets it again when Action is not held; in aiming mode the per-frame release check does.
	/// </summary>
	public bool actionReleased;
	
	/// <summary>
	/// Only the 0.1 s coroutine step reads this; the hold-repeat in UpdateBlockFallInputFast does
	/// not check it.
	/// </summary>
	public bool leftRightLocked;
	
	/// <summary>
	/// Stops Action from firing in UpdateCycleCrosshairInput; action2Locked does the same for
	/// muting with Action2.
	/// </summary>
	public bool actionLocked;
	public bool action2Locked;

	/// <summary>
	/// When set, the number keys stop moving items in CheckSafe, but Action2 can still store the
	/// current block.
	/// </summary>
	public bool unsafeLocked;
	
	/// <summary>
	/// Set while Up or Down is held in UpdateAimingInput, and cleared when that key is released in
	/// UpdateCycleCrosshairInput.
	/// </summary>
	public bool cycleLeftLocked;
	public bool cycleRightLocked;
	
	
	private bool debug_left;
	private bool debug_right;
	private bool debug_up;
	private bool debug_down;
	private bool debug_forward;
	private bool debug_backward; 
	

	/// <summary>
	/// Hold-to-repeat timing in seconds. A key must be held past the START delay, and then one move
	/// fires each time the matching accumulator passes SPEED.
	/// </summary>
	private const float DOWN_BOOST_START = .2f;
	private const float DOWN_BOOST_SPEED = .04f;
	
	private const float SIDE_BOOST_START = .6f;
	private const float SIDE_BOOST_SPEED = .2f;
	
	/// <summary>
	/// Start timers reset when the key is released. Speed timers reset only when a repeat fires, so
	/// any leftover time carries into the next hold.
	/// </summary>
	private float downBoostStart;
	private float downBoostSpeed;
	
	private float sideBoostStart;
	private float sideBoostSpeed;
	
	/// <summary>
	/// Compared as a string in UpdateHandler and CheckSafe. It is null until a coroutine starts,
	/// which matches no branch.
	/// </summary>
	private string mode;
	
	private float boost;
	
	/// <summary>
	/// StopAllCoroutines keeps only one polling loop alive. The coroutine is started by its string
	/// name, so that name must match the method.
	/// </summary>
	public void StartBlockFallInput(){
		StopAllCoroutines();
		StartCoroutine("UpdateBlockFallInput");
	}
	public void StartGunAimInput(){
		StopAllCoroutines();
		StartCoroutine("UpdateGunAimInput");
	}
	public void StopInput(){
		StopAllCoroutines();
		mode = "None";
	}
	override public void AwakeHandler(){
		I = this;
	}

	/// <summary>
	/// One step every 0.1 s: at most one sideways move, with Left winning over Right, and one drop
	/// while Action is held in block-fall mode. UpdateBlockFallInputFast adds faster hold-repeat on
	/// top of this coarse step.
	/// </summary>
	public IEnumerator UpdateBlockFallInput(){
		mode = "UpdateBlockFallInput";
		while (true){
		
			if (inputEnabled == true){
				
				if (!leftRightLocked){
				
					if (InputManager.I.GetInput(INPUT.Left)){
				
						BlockField.BF.MoveLeft();
				
					} else if (InputManager.I.GetInput(INPUT.Right)){
				
						BlockField.BF.MoveRight();
					}
				}
				
				if (InputManager.I.GetInput(INPUT.Action) && GameSim.I.mode == MODE.MODE_BLOCK_FALL) {
					BlockField.BF.MoveDown();
					actionReleased = false;
				}
				
				// for fast climber: the key's state, as a one-frame release falls between the 0.1 s ticks
				if (!InputManager.I.GetInput(INPUT.Action)){
					actionReleased = true;
				}
				
			}
			
			yield return new WaitForSeconds(.1f);
		}
	}
	
	
	/// <summary>
	/// Runs every frame in block-fall mode. Example at 60 fps while holding Action: downBoostStart
	/// passes 0.2 after about 12 frames. From then on downBoostSpeed gains about 0.0167 per frame
	/// and passes 0.04 on the third frame, so a drop fires about every 0.05 s.
	/// </summary>
	public void UpdateBlockFallInputFast(){
		
		if (InputManager.I.GetInputDown(INPUT.Up)){
			BlockField.BF.RotateRight();
		} else if (InputManager.I.GetInputDown(INPUT.Down)){
			BlockField.BF.RotateLeft();
		}
		
		// secure falling blocks
		if (InputManager.I.GetInputDown(INPUT.Action) && BlockField.I.waitingForSecureInsertion == true){
			
			// Reached only on the frame Action goes down while insertion is pending. Holding that
			// same press also starts the down-repeat timer below.
			BlockField.currentBlock.Secured();
		}
		
		// down
		if (InputManager.I.GetInput(INPUT.Action)) {
			downBoostStart += Time.deltaTime;
			// After 0.2 s held, a drop about every 0.04 s.
			if (downBoostStart > DOWN_BOOST_START) {
				downBoostSpeed += Time.deltaTime;
				
				if (downBoostSpeed > DOWN_BOOST_SPEED){
					downBoostSpeed = 0;
					BlockField.BF.MoveDown();
				}
			}						
		}
		
		if (InputManager.I.GetInputUp(INPUT.Action)) {
			downBoostStart = 0;
		}
		
		// side
		if (InputManager.I.GetInput(INPUT.Left)) {
			sideBoostStart += Time.deltaTime;
			if (sideBoostStart > SIDE_BOOST_START) {
				sideBoostSpeed += Time.deltaTime;
				
				if (sideBoostSpeed > SIDE_BOOST_SPEED){
					sideBoostSpeed = 0;
					BlockField.BF.MoveLeft();
				}
			}						
		} 
		if (InputManager.I.GetInput(INPUT.Right)) {
			sideBoostStart += Time.deltaTime;
			if (sideBoostStart > SIDE_BOOST_START) {
				sideBoostSpeed += Time.deltaTime;
				
				if (sideBoostSpeed > SIDE_BOOST_SPEED){
					sideBoostSpeed = 0;
					BlockField.BF.MoveRight();
				}
			}						
		}
		
		
		// Releasing either side key resets the shared delay, even if the other side key is still
		// held.
		if (InputManager.I.GetInputUp(INPUT.Left) || InputManager.I.GetInputUp(INPUT.Right)){
			sideBoostStart = 0;
		}
		
	}
	
	/// <summary>
	/// Action2 down stores the current block, but only in block-fall mode. Otherwise keys 1 to 9
	/// move slots 1 to 9 and key 0 moves slot 10. These keys are read straight from Input, one per
	/// frame, with lower digits taking precedence.
	/// </summary>
	private void CheckSafe(){
		
		if (InputManager.I.GetInputDown(INPUT.Action2)){
			if (mode == "UpdateBlockFallInput"){
				ItemBar.SAFE.SafeCurrentBlock();
			}
		} else if (!unsafeLocked) {
			if (Input.GetKeyDown("1")) {
				ItemBar.SAFE.MoveIntoInventar(1);
			}
			else if (Input.GetKeyDown("2")) {
				ItemBar.SAFE.MoveIntoInventar(2);
			}
			else if (Input.GetKeyDown("3")) {
				ItemBar.SAFE.MoveIntoInventar(3);
			}
			else if (Input.GetKeyDown("4")) {
				ItemBar.SAFE.MoveIntoInventar(4);
			}
			else if (Input.GetKeyDown("5")) {
				ItemBar.SAFE.MoveIntoInventar(5);
			}
			else if (Input.GetKeyDown("6")) {
				ItemBar.SAFE.MoveIntoInventar(6);
			}
			else if (Input.GetKeyDown("7")) {
				ItemBar.SAFE.MoveIntoInventar(7);
			}
			else if (Input.GetKeyDown("8")) {
				ItemBar.SAFE.MoveIntoInventar(8);
			}
			else if (Input.GetKeyDown("9")) {
				ItemBar.SAFE.MoveIntoInventar(9);
			}
			else if (Input.GetKeyDown("0")) {
				ItemBar.SAFE.MoveIntoInventar(10);
			}
		}
		
		for (int i = 0; i < Input.touchCount; ++i) {
				Vector2 touchPos = Input.GetTouch(i).position;
		}
	}
	
	
	/// <summary>
	/// Polls every 0.08 s, so a held Up or Down turns the gun about 12.5 times a second.
	/// </summary>
	public IEnumerator UpdateGunAimInput(){
		mode = "UpdateGunAimInput";
		while (true) {
			UpdateAimingInput();
			yield return new WaitForSeconds(.08f);
		}
	}
	
	/// <summary>
	/// Up wins when both are held; it passes 0 to CycleGunAngle and Down passes 1.
	/// </summary>
	public void UpdateAimingInput(){
		if (InputManager.I.GetInput(INPUT.Up)){
			GunUtils.I.CycleGunAngle(0);
			cycleRightLocked = true;
		} else if (InputManager.I.GetInput(INPUT.Down)){
			GunUtils.I.CycleGunAngle(1);
			cycleLeftLocked = true;
		}
	}
	
	/// <summary>
	/// Runs every frame in aiming mode and reacts only to key-down and key-up edges, so holding a
	/// key repeats nothing here.
	/// </summary>
	public void UpdateCycleCrosshairInput(){
		
		if (InputManager.I.GetInputDown(INPUT.Left)){
			GunUtils.I.CycleCrosshair(-1);
		} else if (InputManager.I.GetInputDown(INPUT.Right)){
			GunUtils.I.CycleCrosshair(1);
		}
		
		if (InputManager.I.GetInputDown(INPUT.Action) && !actionLocked){
			GameSim.I.InitFireGuns();
			actionReleased = false;
		}
		if (InputManager.I.GetInputUp(INPUT.Action)){
			actionReleased = true;
		}
		
		if (InputManager.I.GetInputDown(INPUT.Action2) && !action2Locked){
			GunUtils.I.MuteCurrentGun();
		}
		
		if (InputManager.I.GetInputUp(INPUT.Up)){
			cycleRightLocked = false;
		}
		if (InputManager.I.GetInputUp(INPUT.Down)){
			cycleLeftLocked = false;
		}
	}

	/// <summary>
	/// Returns early while paused or disabled, so releases made then never reach the handlers
	/// below. The boost start timers keep their values until a later release is seen.
	/// </summary>
	override public void UpdateHandler() {
				
		if (GameManager.GM.Pause){
			return;
		}
		
		if (inputEnabled == false){
			return;
		}
		
	
		// Input during mode
		CheckSafe();
		if (mode == "UpdateBlockFallInput") {
			UpdateBlockFallInputFast();
		} else if (mode == "UpdateGunAimInput") {
			UpdateCycleCrosshairInput();
		}
		
		
		// Held q/w, a/s and e/r move the main camera at 8 units per second. e and r also shrink or
		// grow orthographicSize at the same rate.
		float speed = 8f;
		
		debug_left = Input.GetKey("q");
		debug_right = Input.GetKey("w");
		
		debug_down = Input.GetKey("a");
		debug_up = Input.GetKey("s");
		
		debug_forward = Input.GetKey("e");
		debug_backward = Input.GetKey("r");
		
		// Can interfere with $skip
		if (!GameManager.I.Demo){
		
			if (debug_left == true){
				Vector3 p = Camera.main.transform.localPosition;
				p.x -= speed * Time.deltaTime;
				Camera.main.transform.localPosition = p;
			} else if (debug_right == true){
				Vector3 p = Camera.main.transform.localPosition;
				p.x += speed * Time.deltaTime;
				Camera.main.transform.localPosition = p;
			}
			
			if (debug_down == true){
				Vector3 p = Camera.main.transform.localPosition;
				p.y -= speed * Time.deltaTime;
				Camera.main.transform.localPosition = p;
			} else if (debug_up == true){
				Vector3 p = Camera.main.transform.localPosition;
				p.y += speed * Time.deltaTime;
				Camera.main.transform.localPosition = p;
			}
			
			if (debug_forward == true){
				Vector3 p = Camera.main.transform.localPosition;
				p.z += speed * Time.deltaTime;
				Camera.main.transform.localPosition = p;
				
				Camera.main.orthographicSize -= speed * Time.deltaTime;
			} else if (debug_backward == true){
				Vector3 p = Camera.main.transform.localPosition;
				p.z -= speed * Time.deltaTime;
				Camera.main.transform.localPosition = p;
				
				Camera.main.orthographicSize += speed * Time.deltaTime;
			}
		}
	}
}
