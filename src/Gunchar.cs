/*
 * Drives a player-side gun character: it caches its Block and Gun components and four sprite maps,
 * picks an atlas from the gun's subtype, and turns moves, jumps, falls, shots, damage, swimming,
 * carrying, sitting, sleeping and speech into frame changes and iTween motions. Animation chains
 * hand off through iTween oncomplete callbacks named by string on this object. Jump, fall and shot
 * chains end in FinishAni, which clears g.busy, updates the block's old position and may start an
 * extra step. The breathing flag records whether the endless body bob is running, so code that
 * stops body tweens must clear it for StartBreathingAni to restart the bob. Init relies on Awake
 * having found the child sprite maps.
 */
using UnityEngine;
using System.Collections;
using System;

public class Gunchar : MonoBehaviour
{
	/// <summary>
	/// Grid position source: GetGX, GetGY and the old row used for fall offsets all come from this
	/// block.
	/// </summary>
	public Block b;
	public Gun g;
	
	private bool isCrew = false;
	private bool breathing = false;
	private bool forceBlinking = false;
	private bool isSitting = false;
	public bool isSleeping = false;
	
	private int talkCnt = 0;
	
	private int bodyFrame = 0;
	
	public GameObject main;
	public Spritemap body, eyes;
	public Spritemap shoesFront, shoesBack;
	
	private string speechBubbleSfx = null;
	
	
	/// <summary>
	/// Multiplies ANI_JUMP_TIME for a sideways move, so the default move takes 0.2 × 1.1 = 0.22 s;
	/// Captain crew raise it to 1.5, giving 0.3 s.
	/// </summary>
	public float AniTimeModifier = 1.1f;
	/// <summary>
	/// Wait before each extra step taken by MoveAgain; Captain crew multiply it by 4, giving 0.4 s.
	/// </summary>
	public float AniStepPause = 0.1f;
	
	private static float JUMP_HEIGHT = 0.2f;
	/// <summary>
	/// Breathing travel: the body bobs by this amount each half cycle, starting a third of it above
	/// rest.
	/// </summary>
	private static float BODY_ANI = 0.05f;
		
	private static float ANI_JUMP_TIME = 0.2f;
	private static int SPRITE_SIZE = 8; //This value is supposed to represent the sprite cell width. So 8.
	
	private int ANI_BLINK, ANI_RUN_L, ANI_RUN_R;
	
	/// <summary>
	/// Decoration frame; Init switches it to earphones for the Dreamer crew member.
	/// </summary>
	public FRAME_DECO deco = FRAME_DECO.PLAYER;
	
	// FIND INSTANCE BY LABEL
	public static Gunchar FindByLabel(string label)
	{
		// Linear search over every registered gun; the first matching label wins, and null comes
		// back when none matches or that gun has no Gunchar.
		for (int i = 0; i < GunUtils.I.guns.Count; i++)
		{
			Gun g = GunUtils.I.guns [i];
			if (g.label == label)
				return g.GetComponent<Gunchar>();
		}
		return null;
	}
	
	public int GetGX ()
	{
		return b.GetGX ();
	}
	
	public int GetGY ()
	{
		return b.GetGY ();
	}
	
	public int GetAngleID ()
	{
		return g.GetAngleID();	
	}
		
	public void SetPrisoner()
	{
		g.inPrison = true;
	}

	void Awake ()
	{
		// Caches components and child sprite maps by the fixed hierarchy Main/Body/Eyes,
		// Main/ShoesFront and Main/ShoesBack, and marks the gun as player side with upgrades
		// allowed.
		b = GetComponent<Block>();
		g = GetComponent<Gun> ();
		g.isEnemy = false;
		g.allowUpgrades = true;
		
		main = transform.FindChild("Main").gameObject;
		body = main.transform.FindChild("Body").gameObject.GetComponent<Spritemap>();
		eyes = main.transform.FindChild("Body").gameObject.transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
		shoesFront = main.transform.FindChild("ShoesFront").gameObject.GetComponent<Spritemap>();
		shoesBack = main.transform.FindChild("ShoesBack").gameObject.GetComponent<Spritemap>();
	}

	void Start ()
	{
		Init();
	}
	
	public Atlas GetAtlas(ATLAS_ID atlasID)
	{
		Atlas a = Atlas.GetAtlas(atlasID);
		// Left-facing guns read frames from a region SPRITE_SIZE*8*2 = 128 further along x, so dir
		// must be final before the sprite maps are initialized.
		if (g.dir == -1)
			a.startX += (SPRITE_SIZE*8*2);
		return a;
	}
	
	public void Init ()
	{
		// Crew labels have the form Crew_Name; the left-facing crew set dir here, before
		// InitSpritemap, so GetAtlas applies the left offset.
		if (g.label != null && g.label.Split ('_') [0] == "Crew")
		{
			string charname = g.label.Split('_') [1];
			if (charname == "Gamer2" || charname == "Sleeper2")
			{
				g.dir = -1;
			}
		}

		// The subtype's enum name is parsed as an ATLAS_ID, so both enums need a member of the
		// same name or Enum.Parse throws.
		InitSpritemap((ATLAS_ID) Enum.Parse(typeof(ATLAS_ID), g.charSubType.ToString()));
		
		//INITIAL FRAME
		SetBodyFrame(FRAME_BODY.DEFAULT);
		SetEyeFrame(FRAME_EYES.DEFAULT);
		SetShoeFrame(FRAME_SHOES.DEFAULT);
		
		//START BREATHING
		StartBreathingAni ();
			
		//ACTIVATE ANGLE
		g.SetAngle(g.GetAngleID());
		g.trajectoryColor = "ffffff";
		
		//ANIMATIONS
		ANI_BLINK = eyes.AddAnim(new int[4]{(SPRITE_SIZE*2)+2, (SPRITE_SIZE*2)+1, (SPRITE_SIZE*2)+2, (SPRITE_SIZE*2)+1}, 0.1f);		
		StartCoroutine("Blink");
		ANI_RUN_L = shoesFront.AddAnim(new int[6]{18,19,20,18,19,20}, 0.05f, true);
		ANI_RUN_R = shoesBack.AddAnim(new int[6]{20,18,19,20,19,18}, 0.05f, true);
		
		//ADD MECHANIC SCRIPT
		if (g.charSubType == CHAR_SUBTYPE.MECHANIC)
			gameObject.AddComponent<Mechanic>();
		
		//IF PRISONER
		if (g.inPrison)
			SetPrisoner();
		
		//GET SPEECHBUBBLE SND
		if (g.label != null && g.label.IndexOf ("Captain") != -1)
		{
			speechBubbleSfx = "SpeechBubble2";		
		}else if (g.label != null && g.label.IndexOf ("Commander") != -1)
		{
			speechBubbleSfx = "SpeechBubble1";
		}
		
		// Runs after the Captain/Commander check, so a label containing Player gets SpeechBubble2
		// either way; labels matching none leave the sound null and Speak stays silent.
		if (g.label != null && g.label.IndexOf ("Player") != -1)
		{
			speechBubbleSfx = "SpeechBubble2";		
		}
		
		
		
		//CREW
		if (g.label != null && g.label.Split ('_') [0] == "Crew")
		{
			isCrew = true;
			string charname = g.label.Split('_') [1];
			switch (charname)
			{
				// CaptainSit sits, breathes at 2 s per half cycle and is lifted 0.24 in world y.
				case "CaptainSit":
					StartSitAni();
					forceBlinking = true;
					g.breathingSpeed = 2;
					UnityEngine.Vector3 posC = transform.position;
					posC.y += 0.24F;
					transform.position = posC;
					break;
				case "Captain":
					AniTimeModifier = 1.5f;
					AniStepPause *= 4;
					break;
				case "Commander":
					forceBlinking = true;
					UnityEngine.Vector3 posK = transform.position;
					// Commander's depth is set half a unit below the gun layer value.
					posK.z = BlockField.GetLayer(LAYER.GUN) - 0.5F;
					transform.position = posK;
					break;
				case "Player":
						// Player sits, then stops the breathing chain StartSitAni just began and
						// pins the body at local y -0.12.
						StartSitAni();
						forceBlinking = true;
						breathing = false;
						iTween.Stop(body.gameObject);
						UnityEngine.Vector3 posG = body.transform.localPosition;
						posG.y = -0.12F;
						body.transform.localPosition = posG;
					break;
				case "Gamer1":
					StartSitAni();
					forceBlinking = true;
					break;
				case "Gamer2":
					StartSitAni();
					forceBlinking = true;
					break;
				
				case "Dreamer":
					// Dreamer breathes at 0.2 s per half cycle with eyes held on the blink frame.
					g.breathingSpeed = 0.2F;
					SetEyeFrame(FRAME_EYES.BLINK);
					deco = FRAME_DECO.EARPHONES;
					break;
				case "Sleeper1": case "Sleeper2":
					SetShoeFrame(FRAME_SHOES.SIT);
					StartBreathingAni ();
					break;
			}
		}
	}
	
	public void UpdateSpritemap ()
	{
		// Frame numbers of all four maps are saved and written back after re-initializing, so the
		// current pose carries over to the new atlas.
		int frame_body = body.GetFrameNum();
		int frame_eyes = eyes.GetFrameNum();
		int frame_shoes_back = shoesBack.GetFrameNum();
		int frame_shoes_front = shoesFront.GetFrameNum();
		
		InitSpritemap((ATLAS_ID) Enum.Parse(typeof(ATLAS_ID), g.charSubType.ToString()));

		body.SetFrameNum(frame_body);
		eyes.SetFrameNum(frame_eyes);
		shoesBack.SetFrameNum(frame_shoes_back);
		shoesFront.SetFrameNum(frame_shoes_front);
	}
	
	private void InitSpritemap (ATLAS_ID id)
	{
		//INITIALIZE SPRITEMAP
		body.Initialize(GetAtlas(id));
		eyes.Initialize(GetAtlas(id));
		shoesFront.Initialize(GetAtlas(id));
		shoesBack.Initialize(GetAtlas(id));
	}
	
	public void Activate (bool force = false)
	{
		// Crew members stay inactive unless forced; the info display turns on 0.1 s after
		// activation through a delayed callback.
		if (!isCrew || force)
		{
			g.active = true;
			GameManager.DelayCallback(.1f, () => 
            {
				g.ActivateInfos(true);
            });
		}
	}
	
	public void HideDeco()
	{
		// Instantiated prefabs get the "(Clone)" suffix, so this looks for a decoration instance
		// parented to the body.
		if(body.transform.FindChild("GunDeco(Clone)") != null)
			body.transform.FindChild("GunDeco(Clone)").GetComponent<Renderer>().enabled = false;
	}
	
	public void UpdateAngle ()
	{
		// Angle ID 0 counts as off: body and eyes show their OFF frames, the aim is hidden and
		// breathing freezes in the lowered pose unless sleeping.
		if (g.GetAngleID() == 0)
		{
			SetBodyFrame(FRAME_BODY.OFF);
			SetEyeFrame(FRAME_EYES.OFF);
			Aim.I.Hide();
			
			if(breathing && !isSleeping)
				StartMuteAni();
		}
		else
		{
			// All integer arithmetic: with 11 angles the step is (11-1)/5 = 2; angle 7 gives 7/2 =
			// 3, plus 1 = frame 4; angle 1 gives 0, raised to 1, so frame 2. Round only sees an
			// already truncated value.
			bodyFrame = (int) Mathf.Max(1, Mathf.Round(g.GetAngleID() / ((GunUtils.I.gunAngles.Length-1) / 5))) + 1;
			SetBodyFrame (bodyFrame);
			SetEyeFrame(FRAME_EYES.DEFAULT);
			
			if (!breathing)
				StartBreathingAni();
		}
	}
	
	public void TryMoving (bool enemies)
	{
		// Only units on the requested side that are free, active, not swimming and awake act;
		// animals within 4 are shooed before the move check.
		if (g.isEnemy == enemies && !g.inPrison && g.active && !g.isSwimming && !isSleeping)
		{
			GunUtils.I.ShooAwayAnimals(GetGX(), GetGY(), 4);
			
			// A step needs a passable cell in dir and no death fall in the next column; otherwise
			// the unit hops in place for half the jump time and stuckCnt grows, while a step
			// resets it.
			if (BlockField.IsGunPassable (GetGX(), GetGY(), g.dir) && !BlockField.isDeathFall(GetGX()+g.dir, GetGY()))
			{
				if (g.dir == 1)
					g.MoveRight ();
				else
					g.MoveLeft ();
				g.stuckCnt = 0;
			}
			else
			{
				AniJump(ANI_JUMP_TIME / 2);	
				g.stuckCnt++;
			}
		}
	}
	
	public void AniJump (float time)
	{
		g.busy = true;
		// Rows between old and current grid Y; main starts offset by that many blocks so the
		// sprite appears at its old height and settles back.
		int oldy = b.GetOGY() - GetGY();
		
		//OFFSET FOR FALLING
		main.transform.localPosition = new UnityEngine.Vector3(0, oldy * BlockField.BLOCK_SIZE, 0);
		
		//UPWARDS
		float jumpTimeHop = time + (Mathf.Abs(oldy) * 0.2F);
		SetShoeFrame(FRAME_SHOES.JUMP);
			// Chain: up to JUMP_HEIGHT, AniJumpDown back to 0, then FinishJumpAni; g.busy stays
			// true until FinishAni.
			iTween.MoveTo(main, iTween.Hash("y", JUMP_HEIGHT, "time", jumpTimeHop, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "AniJumpDown", "oncompletetarget", gameObject, "oncompleteparams", time));
	}
	
	public void AniJumpDown (float time)
	{
		SetShoeFrame(FRAME_SHOES.FALL);
			
		//DOWNWARDS
		iTween.MoveTo(main, iTween.Hash("y", 0, "time", time, "isLocal", true, "easetype", "easeInQuad", "oncomplete", "FinishJumpAni", "oncompletetarget", gameObject));
	}
	
	public void AniUp ()
	{
		SetShoeFrame(FRAME_SHOES.JUMP);
	}
	
	public void AniFall (bool ani)
	{
		SetShoeFrame(FRAME_SHOES.FALL);
		if (ani)
		{
			// Same offset idea as AniJump, but main slides straight back to zero in 0.1 s and
			// FinishAni runs without a landing sound.
			g.busy = true;
			int oldy = b.GetOGY() - GetGY();
			
			//OFFSET FOR FALLING
			UnityEngine.Vector3 startPos = transform.localPosition;
			startPos.x = 0;
			startPos.y = oldy * BlockField.BLOCK_SIZE;
			main.transform.localPosition = startPos;
			
			
		
						
			//DOWNWARDS
			float jumpTime = (Mathf.Abs(oldy) * 0.10F);
			jumpTime = 0.1F;
			iTween.MoveTo(main, iTween.Hash("position", new UnityEngine.Vector3(0, 0, 0), "time", jumpTime, "isLocal", true, "easetype", "linear", "oncomplete", "FinishAni", "oncompletetarget", gameObject));
		}
	}
	
	public void AniMove ()
	{
		//SLIDE
		if (!g.ignorePhysics && !BlockField.IsPassable(GetGX(), GetGY()) && BlockField.IsPassable(GetGX(), GetGY()+1))
		{
			b.SetUp ();
		}
		
		
		//JUMP
		AniJump (ANI_JUMP_TIME * AniTimeModifier / 2);
		
		UnityEngine.Vector3 posGun = transform.position;
		// The root is pulled back one block against dir and tweened forward by the same amount, so
		// it ends where it started and appears to travel from the previous column.
		posGun.x -= BlockField.BLOCK_SIZE * g.dir;
		transform.position = posGun;
		iTween.MoveBy(gameObject, iTween.Hash("amount", new UnityEngine.Vector3(BlockField.BLOCK_SIZE * g.dir, 0, 0), "time", ANI_JUMP_TIME * AniTimeModifier, "easetype", "linear"));
		
	}

	public void StartRunAni ()
	{
		shoesFront.Play (ANI_RUN_L, true);
		shoesBack.Play (ANI_RUN_R, true);
	}
	
	public void StopRunAni ()
	{
		shoesFront.Stop (ANI_RUN_L);
		shoesBack.Stop (ANI_RUN_R);
		SetShoeFrame(FRAME_SHOES.DEFAULT);
	}
	
	public void StartShootAni ()
	{
		// Breathing is cleared and the body reset by SetBodyStartPos, so FinishAni can restart
		// breathing afterwards.
		breathing = false;
		
		//MUZZLE FLASH
		UnityEngine.Vector3 speed = GunUtils.I.GetVelocityFromGun(g, 0);
		
		SetEyeFrame(FRAME_EYES.OFF);

		SetBodyStartPos ();
		
		//MUZZLE
		GameObject muzzle = (GameObject) GameObject.Instantiate(Resources.Load ("MuzzleFlash"));
		muzzle.transform.parent = BlockField.BF.transform;
		// The flash sits gunAngles[id]/100 to the right on the enemy layer, turned 90 minus that
		// angle; an angle of 45 gives an x offset of 0.45 and a 45 degree turn.
		muzzle.transform.position = g.transform.position + new UnityEngine.Vector3(GunUtils.I.gunAngles[g.GetAngleID()]/100F, 0, BlockField.GetLayer(LAYER.ENEMY));
		float muzzleAngle = 90 - GunUtils.I.gunAngles[g.GetAngleID()];
		muzzle.transform.Rotate(UnityEngine.Vector3.forward, muzzleAngle);
		
		// Recoil pushes the body against the shot velocity by 1/150 of it in 0.1 s; ShootFinishAni
		// then returns it to 0,0 over 0.3 s and calls FinishAni.
		iTween.MoveBy (body.gameObject, iTween.Hash ("amount", speed / 150 * -1, "time", .1F, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "ShootFinishAni", "oncompletetarget", gameObject));
	}
	
	public void ShootFinishAni ()
	{
		UnityEngine.Vector3 endPos = body.transform.localPosition;
		endPos.y = 0;
		endPos.x = 0;
		iTween.MoveTo (body.gameObject, iTween.Hash ("position", endPos, "time", .3F, "isLocal", true, "easetype", "easeOutQuad", "oncomplete", "FinishAni", "oncompletetarget", gameObject ));
	}
	
	public void FinishJumpAni ()
	{	
		if (!g.isOnWater)
			SoundManager.I.PlaySound(SOUND_ID.GunStep, SOUND_ID.GunStep_vol);
		else
			SoundManager.I.PlaySound(SOUND_ID.WaterSplash, SOUND_ID.WaterSplash_vol);
	
		FinishAni ();	
	}
	
	public void FinishAni ()
	{
		// Clearing busy first lets the gun accept new actions once the chain ends.
		g.busy = false;
		
		//NOW FALLING?
		b.AdaptOldPos();
			
		//SHOES BACK TO NORMAL
		if (g.isCarrying)
			SetShoeFrame(FRAME_SHOES.CARRY);
		else
			SetShoeFrame(FRAME_SHOES.DEFAULT);
		
		//REACTIVATE BREATHING AGAIN
		if (g.active)
		{
			SetEyeFrame (FRAME_EYES.DEFAULT);
			StartBreathingAni ();
		}
		
		g.CheckBottomBlockAction ();

		//QUICKYNESS EFFECT
		if(GunUtils.I.speedGun != g && g.steps > 1)
			StartCoroutine("MoveAgain");
	}
	
	IEnumerator MoveAgain()
	{
		while(true)
		{
			// Each run takes one step: StopCoroutine by name ends it at the next yield. If each
			// step ends in FinishAni again, steps at 3 gives two extra steps and stops at 1.
			yield return new WaitForSeconds(AniStepPause);
			g.steps--;
			if (g.dir == 1)
			{
				g.MoveRight ();
			}
			else
			{
				g.MoveLeft();
			}
			StopCoroutine("MoveAgain");
		}
	}
	
	/// <summary>
	/// The default of 99999 keeps the mouth flapping far longer than any given count.
	/// </summary>
	public void StartSpeaking (int talkCnt = 99999)
	{
		this.talkCnt = talkCnt;
		StartCoroutine ("Speak");
	}

	
	/// <summary>
	/// Every 0.13 s it plays variant 1 to 3 of the bubble sound (Random.Range's int upper bound is
	/// exclusive), then toggles the body between rows 0 and 1 in the bodyFrame column; with talkCnt
	/// 2 it toggles twice and resets to row 0 on the third tick.
	/// </summary>
	IEnumerator Speak ()
	{
		while (true)
		{
			if (speechBubbleSfx != null)
				SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), .2F);
			
			talkCnt--;
			
			if (talkCnt < 0)
			{
				body.SetFrame (0, bodyFrame);
				StopCoroutine ("Speak");
			}
			else
			{
				if (body.GetFrameRow () == 0)
				{
					body.SetFrame (1, bodyFrame);
				}
				else
				{
					body.SetFrame (0, bodyFrame);
				}
			}
			yield return new WaitForSeconds (0.13F);
		}
	}
	
		
	public void SetDamageAni ()
	{
		SetBodyFrame(FRAME_BODY.DAMAGED);
		SetEyeFrame(FRAME_EYES.DAMAGED);
						
		g.DeactivateInfos();
		
		if (breathing)
			StartMuteAni();
			
		// Smoke puffs every 0.75 s until EndDamageAni stops this coroutine.
		StartCoroutine("SmokeAni");
	}
	
	IEnumerator SmokeAni ()
	{
		while (true)
		{
			Smoke.Create(gameObject, 1, 1);
			yield return new WaitForSeconds(0.75F);
		}
	}
	
	public void EndDamageAni ()
	{
		// Revives at 1 HP, redraws body and eyes from the current angle and shows the info display
		// again.
		g.active = true;
		
		//UPDATE FRAME
		UpdateAngle();
		
		//RESTORE INFOS
		g.SetHP(1);
		g.ActivateInfos(true);

		
		StopCoroutine("SmokeAni");
	}
	
	public void StartCarryAni ()
	{
		SetEyeFrame(FRAME_EYES.CARRY);
		// Frame number SPRITE_SIZE, 8: with 8-cell rows that is the first cell of the second row.
		body.SetFrameNum(SPRITE_SIZE);		
		SetShoeFrame(FRAME_SHOES.CARRY);
		
		SetBodyStartPos();
	}
	
	public void StopCarryAni ()
	{
		SetShoeFrame(FRAME_SHOES.DEFAULT);
		
		//UPDATE FRAME
		UpdateAngle();
		StartBreathingAni ();
	}
	
		//SWIMMING
	public void StartSwimAni ()
	{
		SetEyeFrame(FRAME_EYES.SWIM);
		SetShoeFrame(FRAME_SHOES.FALL);
				
		// Root tweens are stopped and the block snapped to its grid position before dropping 0.4,
		// so the bob starts from a known height.
		iTween.Stop(gameObject);
		b.JumpToPos();
		
		// SET POS LOWER FOR SWIMMING EFFECT
		UnityEngine.Vector3 posG = transform.position;
		posG.y -= 0.4F;
		transform.position = posG;
		
		
		// SWIMMING EFFECT
		SwimDown();
	}
	
	public void StopSwimAni ()
	{
		SetShoeFrame(FRAME_SHOES.DEFAULT);
		iTween.Stop(gameObject);
		b.JumpToPos();
	}
	
	void SwimDown ()
	{
		// Endless bob of a fifth of a block per second each way, chained with SwimUp; only
		// stopping the root's tweens, as StopSwimAni does, ends it.
		iTween.MoveBy (gameObject, iTween.Hash ("amount", new UnityEngine.Vector3 (0, (-BlockField.BLOCK_SIZE / 5), 0), "time", 1F, "easetype", "easeInOutQuad", "oncomplete", "SwimUp", "oncompletetarget", gameObject));
	}
	
	void SwimUp ()
	{
		iTween.MoveBy (gameObject, iTween.Hash ("amount", new UnityEngine.Vector3 (0, (BlockField.BLOCK_SIZE / 5), 0), "time", 1F, "easetype", "easeInOutQuad", "oncomplete", "SwimDown", "oncompletetarget", gameObject));
	}
	
	//BREATHING ANI
	public void StartBreathingAni ()
	{
		// The guard keeps a single bob chain running.
		if( ! breathing)
		{
			breathing = true;
			UnityEngine.Vector3 posB = body.transform.localPosition;
			posB.y = BODY_ANI / 3;
			if (isSitting)
				posB.y -= 0.077F;
			
			body.transform.localPosition = posB;
	
			// A random start delay of up to 1 s desynchronises units; the first half moves down by
			// BODY_ANI, then the chain alternates at g.breathingSpeed per half.
			iTween.MoveBy (body.gameObject, iTween.Hash ("amount", new UnityEngine.Vector3(0, -BODY_ANI, 0), "time", 1F, "delay", UnityEngine.Random.value, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject));
		}
	}
	
	void MoveBodyUpAni ()
	{
		// Sleepers show body row 1 on the downward half.
		if (isSleeping)
			body.SetFrame(1, bodyFrame);
		
		iTween.MoveBy (body.gameObject, iTween.Hash ("amount", new UnityEngine.Vector3(0, -BODY_ANI, 0), "time", g.breathingSpeed, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject));
	}
	
	void MoveBodyDownAni ()
	{
		// On the upward half sleepers restart the snoring sound and return to row 0.
		if (isSleeping)
		{
			SoundManager.I.StopSound(SOUND_ID.Snoring);
			SoundManager.I.PlaySound(SOUND_ID.Snoring, SOUND_ID.Snoring_vol);
			body.SetFrame(0, bodyFrame);
		}
		iTween.MoveBy (body.gameObject, iTween.Hash ("amount", new UnityEngine.Vector3(0, BODY_ANI, 0), "time", g.breathingSpeed, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyUpAni", "oncompletetarget", gameObject));
	}
	
	public void SetBodyStartPos ()
	{
		breathing = false;
		iTween.Stop(body.gameObject);
		UnityEngine.Vector3 posB = body.transform.localPosition;
		posB.y = 0;
		body.transform.localPosition = posB;
	}
	
	void StartMuteAni ()
	{
		breathing = false;
		iTween.Stop(body.gameObject);
		UnityEngine.Vector3 posB = body.transform.localPosition;
		// Fixed lowered pose used when the gun is off or damaged.
		posB.y = -0.06001472F;
		body.transform.localPosition = posB;
	}
	
	//SITTING
	public void StartSitAni ()
	{
		SetShoeFrame(FRAME_SHOES.SIT);
		// isSitting is set before breathing starts, so the start height drops by 0.077.
		isSitting = true;

		SetBodyStartPos ();
		StartBreathingAni ();
	}
	
	public void StopSitAni ()
	{
		SetShoeFrame(FRAME_SHOES.DEFAULT);
		
		isSitting = false;
		UnityEngine.Vector3 posB = body.transform.localPosition;
		// Breathing tweens are relative moves, so adding 0.077 lifts the running cycle back to
		// standing height.
		posB.y += 0.077F;
		body.transform.localPosition = posB;
	}
	
	//SLEEPING
	public void StartSleepingAni ()
	{
		// Sleep slows breathing to 2.5 s per half, stops the eye animation and holds the blink
		// frame; StopSleepingAni restores speed 1 and stops snoring.
		g.breathingSpeed = 2.5F;
		isSleeping = true;
		SetBodyStartPos ();
		StartBreathingAni ();
		eyes.Stop();
		SetEyeFrame(FRAME_EYES.BLINK);
	}
	
	public void StopSleepingAni ()
	{
		g.breathingSpeed = 1;
		SetEyeFrame(FRAME_EYES.DEFAULT);
		body.SetFrame(0, bodyFrame);
		isSleeping = false;
		SoundManager.I.StopSound(SOUND_ID.Snoring);
	}

			
	IEnumerator Blink ()
	{
		while (true)
		{
			// Blinks only while the eyes sit in column 0, checking again after 0 to 5 s.
			if (eyes.GetFrameColumn() == 0)
				eyes.Play(ANI_BLINK, true);
			
			yield return new WaitForSeconds (UnityEngine.Random.value * 5);
		}
	}

	private void SetBodyFrame (int frame)
	{
		// Each part has a fixed row: body 0, eyes 2, front shoes 3, back shoes 4; the frame value
		// picks the column.
		body.SetFrame(0, frame);
	}
	
	private void SetBodyFrame (FRAME_BODY label)
	{
		body.SetFrame(0, (int)label);
	}
	
	public void SetEyeFrame (FRAME_EYES label)
	{
		eyes.SetFrame(2, (int)label);
	}
	
	public void SetShoeFrame (FRAME_SHOES label)
	{
		shoesFront.SetFrame (3, (int)label);
		shoesBack.SetFrame (4, (int)label);
	}
}
