/*
 * Drives a small walking character on the same object as a Block and a Gun, using the gun's
 * direction, step count and flags as its movement state. Awake sets the gun up as an inactive,
 * harmless, unselectable character and registers body animations; Init then loads the atlas and
 * picks a captain pose, a hidden state or the standing loop. TryMoving takes a grid step or hops
 * in place, and the movement animations end in FinishAni, which can chain further steps while
 * steps remain.
 */
using UnityEngine;
using System.Collections;

public class Wutzi : MonoBehaviour {
	
	public Block b;
	public Gun g;

	GameObject main;
	GameObject bodyGO;
	Spritemap body;

	public float AniTimeModifier = 1.0f;
	public float AniStepPause = 0.001f;
	
	
	public int ANI_STAND, ANI_EAT, ANI_EAT_LOOP, ANI_WALK, ANI_FALL, ANI_JUMP;
	public enum FRAME {
		STAND = 1, SEARCH = 3, EAT = 4,	WALK = 9, CAPTAIN = 8, JUMP = 12, FALL = 13, GRABBED = 14
	}
	
	static float JUMP_HEIGHT = 0.2f;
	static float ANI_JUMP_TIME = 0.22f;
	
	public int GetGX () { return b.GetGX(); }
	public int GetGY () { return b.GetGY(); }
	
	public Atlas GetAtlas () {
		Atlas atlas = Atlas.GetAtlas(ATLAS_ID.WUTZI);
		// Facing left reads frames starting 128 further along x in the atlas.
		if(g.dir == -1) atlas.startX += 128;
		return atlas;
	}
	
	void Awake () {
		b = GetComponent<Block>();
		g = GetComponent<Gun>();
		g.isEnemy = false;
		g.active = false;
		g.canFire = false;
		g.isSelectable = false;
		g.isHarmless = true;
		g.isHitable = false;
		g.angleID = 0;
		g.action = CHAR_ACTION.OFF;
		
		main = transform.FindChild("Main").gameObject;
		
		bodyGO = main.transform.FindChild("Body").gameObject;
		body = bodyGO.GetComponent<Spritemap>();
		ANI_STAND = body.AddAnim(new int[]{1,2}, 0.6f, true);
		ANI_EAT = body.AddAnim(new int[]{3,3,4,5,4,5,4,5,4,5,4,5,4,5,4,5,4,5,3}, 0.3f, false);
		ANI_EAT_LOOP = body.AddAnim(new int[]{4,5,4,5}, 0.3f, true);
		ANI_WALK = body.AddAnim(new int[]{9,9,10,11,1,9,1}, 0.05f, false);
		ANI_FALL = body.AddAnim(new int[]{13,13,1}, 0.1f, false);
		ANI_JUMP = body.AddAnim (new int[]{12,12,12,13}, 0.3f, false);
	}
	
	// Use this for intialization
	void Start () {
		Init ();
	}
	
	// EAT ANIs
	public void PlayAniEatLoop (float delay=0) {
		StartCoroutine("EatAniLoop", delay);
	}

	public void StopAniEatLoop () {
		StopCoroutine("EatAniLoop");
	}

	public void PlayAniEatSimple () {
		body.Stop();
		body.Play(ANI_EAT_LOOP, true);
	}

	public void StopAniEatSimple () {
		body.Stop();
		body.Play(ANI_STAND, true);
	}
	
	public void PlayAniEat () {
		body.Stop(ANI_STAND);
		// Standing resumes through this callback; PlayAniWalk later overwrites it with an empty
		// action.
		body.callback = new System.Action(() => { body.Play(ANI_STAND, true); });
		body.Play(ANI_EAT, true);
	}
	
	public void PlayAniWalk () {
		body.Stop(ANI_WALK);
		body.Play(ANI_WALK, true);
		body.callback = new System.Action(() => { });
	}
	
	public void PlayGrabbedAni () {
		body.Stop();
		SetFrame(FRAME.GRABBED);
	}

	public void SetFrame (FRAME f) {
		body.Stop(ANI_STAND);
		body.SetFrameNum((int)f);
	}
	
	public void Init () {
		body.Initialize(GetAtlas());
		
		if(g.label != null && g.label == "Crew_WutziCaptain")
			SetFrame(FRAME.CAPTAIN);
		else if(g.label != null && g.label == "Wutzi_hided") {
			gameObject.SetVisibility(false);
			g.label = "Wutzi";
		}
		else {
			body.Play(ANI_STAND, true);
			g.active = true;
		}
	}
	
	public void Appear () {
		bodyGO.renderer.enabled = true;
		body.Play(ANI_STAND, true);
		g.active = true;
	}
	
	public void TryMoving (bool enemies=false) {
		if (!g.inPrison && g.active && !g.isSwimming) {
			StopAniEatLoop();
			
			// Moves only if the next cell in the facing direction is passable and not a death
			// fall; otherwise it hops in place and counts how often it was stuck.
			if(BlockField.IsGunPassable(GetGX(), GetGY(), g.dir) && !BlockField.isDeathFall(GetGX()+g.dir, GetGY())) {
				if(g.dir == 1) g.MoveRight();
				else g.MoveLeft();
				g.stuckCnt = 0;
			}
			else {
				AniJump (ANI_JUMP_TIME / 2);
				g.stuckCnt++;
			}
		}
	}
	
	public void AniMove () {
		StopAniEatLoop();
		
		bool isWalkUp = false;
		if (!g.ignorePhysics && !BlockField.IsPassable(GetGX(), GetGY()) && BlockField.IsPassable(GetGX(), GetGY()+1)) {
			b.SetUp();
			AniJump (ANI_JUMP_TIME / 2);
			isWalkUp = true;
		}
		else {
			PlayAniWalk();
		}
		
		// Shifts the sprite back one block against the facing direction and tweens it forward by
		// the same block, so it slides into its current position.
		Vector3 pos = transform.position;
		pos.x -= BlockField.BLOCK_SIZE*g.dir;
		transform.position = pos;
		// A step up needs no oncomplete here, since the jump started above ends in FinishJumpAni,
		// which calls FinishAni.
		if(isWalkUp)
			iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(BlockField.BLOCK_SIZE*g.dir, 0, 0), "time", ANI_JUMP_TIME*AniTimeModifier, "easetype", "linear"));
		else
			iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(BlockField.BLOCK_SIZE*g.dir, 0, 0), "time", ANI_JUMP_TIME*AniTimeModifier, "easetype", "linear", "oncomplete", "FinishAni", "oncompletetarget", gameObject));
	}

	public void AniJump (float time = 0.1f) {
		// Offsets the Main child by the GetOGY minus GetGY difference in blocks before rising;
		// each block of difference adds 0.2 s, e.g. time 0.11 with a difference of 1 rises over
		// 0.31 s.
		int dYdir = b.GetOGY() - GetGY();
		main.transform.localPosition = new Vector3(0, dYdir * BlockField.BLOCK_SIZE, 0);
		
		float delay = time + Mathf.Abs(dYdir)*0.2f;
			
		body.SetFrameNum((int)FRAME.JUMP);
		
		iTween.MoveTo(main, iTween.Hash ("y", JUMP_HEIGHT, "time", delay, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "AniJumpDown", "oncompletetarget", gameObject, "oncompleteparams", time));
	}
	
	public void AniJumpDown (float time) {
		body.Play(ANI_FALL, true);
		// Falls back to local y 0 over the original time, then plays a step sound at a third of
		// its volume.
		iTween.MoveTo(main, iTween.Hash ("y", 0, "time", time, "isLocal", true, "easetype", "easeInQuad", "oncomplete", "FinishJumpAni", "oncompletetarget", gameObject));
	}

	public void FinishJumpAni () {
		SoundManager.I.PlaySound(SOUND_ID.GunStep, SOUND_ID.GunStep_vol/3, false);
		FinishAni();
	}
	
	public void AniUp () {
		StopAniEatLoop();
		body.SetFrameNum((int)FRAME.JUMP);
	}
	
	public void AniFall (bool ani) {
		StopAniEatLoop();
		
		body.SetFrameNum((int)FRAME.FALL);
	}
	
	public void FinishAni () {
		// The gun held in GunUtils.speedGun never chains here; others queue one more step while
		// more than one remains.
		if(GunUtils.I.speedGun != g && g.steps > 1) {
			StartCoroutine("MoveAgain");
		}
	}
	
	/// <summary>
	/// Takes one step after AniStepPause and then stops itself by name, so each finished animation
	/// moves at most once more.
	/// </summary>
	IEnumerator MoveAgain () {
		while(true) {
			yield return new WaitForSeconds(AniStepPause);
			g.steps--;
			if(g.dir == 1) g.MoveRight();
			else g.MoveLeft();
			StopCoroutine("MoveAgain");
		}
	}
	
	IEnumerator EatAniLoop (float delay) {
		// Stands for delay seconds, eats, then waits 10 to 14 whole seconds before repeating.
		while(true) {
			body.Play(ANI_STAND, true);
			yield return new WaitForSeconds(delay);
			PlayAniEat();
			yield return new WaitForSeconds(Random.Range(10,15));
		}
	}
	
	public void StartAniHappy () {
		StartCoroutine("AniHappy");
	}

	public void StopAniHappy () {
		StopCoroutine("AniHappy");
	}

	IEnumerator AniHappy () {
		while(true) {
			// Repeated short hops every 0.3 s until StopAniHappy.
			AniJump(.1f);
			yield return new WaitForSeconds(.3f);
		}
	}
}
