/*
 * Acts as the shared front for characters that stand on the block grid: it holds hit points,
 * power, aim angle, facing and status flags, and forwards movement, animation and activation calls
 * to the Gunchar, Gundian, Wutzi, Drone or CleanBot component chosen by charType. Awake wires up
 * the Block, the armor and ammo spritemaps and a private trajectory. Start then copies settings
 * from dataObj, so dataObj must be filled in between the two. Most movement and state changes end
 * in DrawTrajectory, which draws only when the gun is active, free and able to fire, is not the
 * speed gun, and no trajectory lock is set in GunUtils. Hit applies damage and either destroys the
 * gun, possibly dropping loot, or leaves a friendly one disabled at zero hp.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

// Main controller class for gun characters

public class Gun : MonoBehaviour {

	public System.Action OnActivatedCallback;

	public Block b;
	public CHAR_TYPE charType;
	public CHAR_SUBTYPE charSubType;

    public int level = 1;

	public int dir = 1;
	public int dirY = 0;
	public bool ignorePhysics = false;

	/// <summary>
	/// Grid row before a temporary push; -1 means no push is in effect, which is what HasTempPush
	/// tests.
	/// </summary>
	public int orgY = -1;

	public bool busy = false;
	public bool active = false;
	public bool isPlayer = false;
	public bool mustSurvive = false;
	public bool allowUpgrades = false;
	public bool isNPC = true;

	public bool isFlying = false;
	public bool inPrison = false;
	public bool isSwimming = false;
	public bool isCarrying = false;
	public bool isHarmless = false;
	public bool isOnWater = false;
	public bool isUniDir = false;

	public int stuckCnt = 0;

	public bool lockActivation = false;
	public bool lockShotMode = false;
	
	public string label;

	public CHAR_ACTION action = CHAR_ACTION.FIRE;

	public GunInitObj dataObj;

	// Weapon stats
	public int bulletVel = BULLET_VEL;
	/// <summary>
	/// Upper limit for UpgradeAim: starting from 25 in steps of 2, velocity goes 25, 27, 29, 31, so
	/// three upgrades fit.
	/// </summary>
	public int BULLETVEL_MAX = 31;
	
	public float breathingSpeed = 1f;
	
	public static int FIRE_RANGE = 12;
	public static int BULLET_VEL = 25;
	public static int BULLET_VEL_UPGRADE = 2;
	
	public bool isEnemy = true;
	public bool isHitable = true;
	public bool canFire = true;
	public bool isSelectable = true;
	public bool showArmor = true;
	public bool showAmmo = true;

	public int hp = 1;
	/// <summary>
	/// Value hp had when last set by SetHP; IsHPFull compares against this, not against HP_MAX.
	/// </summary>
	private int hpStart = 1;
	private int HP_MAX = 8;

	private int power = 1;
	private int POWER_MAX = 6;

	private float JUMP_HEIGHT = 0.2f;
	private float BODY_ANI = 0.05f;
	public float ANI_JUMP_TIME = 0.02f;

	/// <summary>
	/// Index into GunUtils.I.gunAngles; index 0 is the muted angle, which SetAngle treats as unable
	/// to fire.
	/// </summary>
	public int angleID = 1;
	public int angleStart = 1;
	public int angleEnd = 1;

	public GameObject main; // main object which is visible (w/o armor and ammo)
	
	public Spritemap armor;
	public Spritemap ammo;

	private Trajectory trajectory;
	public string trajectoryColor;

	private ParticleSystem sweatParticle;

	/// <summary>
	/// angleID saved by Mute so that Unmute can restore it.
	/// </summary>
	public int oldAngle = 0;
	/// <summary>
	/// Moves left in a speed-up round, counted down by NextSpeedStep.
	/// </summary>
	public int steps = 0;
	
	/// <summary>
	/// Looks up the Main child and its Armor and Ammo children by name, so the prefab must contain
	/// them, and creates one trajectory object owned by this gun and parented to it so it moves
	/// with the gun.
	/// </summary>
	void Awake() {
		b = GetComponent<Block>();
		b.isTerrain = false;

		main = transform.FindChild("Main").gameObject;
		armor = main.transform.FindChild("Armor").gameObject.GetComponent<Spritemap>();
		ammo = main.transform.FindChild("Ammo").gameObject.GetComponent<Spritemap>();

        // Created empty here and read in Start, so whoever spawns the gun must set its values
        // before Start runs.
        dataObj = new GunInitObj();

		trajectory = ((GameObject) Instantiate(Resources.Load("Trajectory"))).GetComponent<Trajectory>();
		trajectory.transform.parent = this.transform;
		trajectory.transform.position = new Vector3(0, 0, 0);
		trajectory.transform.localPosition = new Vector3(0.5f, -0.5f, BlockField.GetLayer(LAYER.TRAJECTORY));
		trajectory.owner = this;
	}

	void Start() {
        Vector3 pos = transform.position;
        pos.z = BlockField.GetLayer(LAYER.GUN);
        transform.position = pos;

		armor.Initialize(ATLAS_ID.ARMOR);
		armor.gameObject.renderer.enabled = false;
        
		ammo.Initialize(ATLAS_ID.POWER);
		ammo.gameObject.renderer.enabled = false;

		// SetHP also records hpStart, so the starting armor taken from dataObj becomes the full
		// value.
		SetHP(dataObj.hp);
		SetPower(dataObj.power);

		inPrison = dataObj.inPrison;
		label = dataObj.label;
		charSubType = dataObj.charSubType;

		// -1 means no angle range was given, so the table from index 1 to its last entry is used,
		// leaving out the muted index 0.
		if (dataObj.angleStart != -1) {
			angleStart = dataObj.angleStart;
			angleEnd = dataObj.angleEnd;
		} else {
			angleStart = 1;
			angleEnd = GunUtils.I.gunAngles.Length-1;
		}

		if (canFire) {
			// Random.Range with int arguments excludes the upper bound, so angleEnd itself is
			// never picked; with angleStart 1 and angleEnd 5 the result is 1 to 4.
			SetAngleID(UnityEngine.Random.Range(angleStart, angleEnd));
		}

		// label must be non-null here since IndexOf is called on it; a match anywhere in the label
		// sets the flag.
		isPlayer = (label.IndexOf("Player") != -1);
		isNPC = (label.IndexOf("Crew") != -1);

		bulletVel = BULLET_VEL;

		// Friendly guns whose label part before the first underscore is Crew start inactive;
		// enemies face left.
		if (!isEnemy) {
			if (label != null && label.Split(char.Parse("_"))[0] == "Crew") {
				active = false;
			}
		} else {
			dir = -1;
		}

		this.gameObject.ApplyGlobalTint();
	}

	/// <summary>
	/// Shows the armor and ammo counters and plays an animation through frames 1 to hp and 1 to
	/// power, so each bar fills one frame at a time. With hp 3 the armor frames are 1, 2, 3; with
	/// hp 0 the frame array is empty. With ani false the speed passed is 0.
	/// </summary>
	public void ActivateInfos(bool ani = true) {
		float spd = 0.2f;
		if(!ani) {
			spd = 0f;
		}

		armor.gameObject.renderer.enabled = showArmor;

		int[] armorFrames = new int[hp];
		for (int i=1; i<=hp; i++) {
			armorFrames[i-1] = i;
		}
		int armorAni = armor.AddAnim(armorFrames, spd, false);
		armor.Play(armorAni);

		ammo.gameObject.renderer.enabled = showAmmo;

		int[] ammoFrames = new int[power];
		for (int i=1; i<=power; i++) {
			ammoFrames[i-1] = i;
		}
		int ammoAni = ammo.AddAnim(ammoFrames, spd, false);
		ammo.Play(ammoAni);
	}

	public void DeactivateInfos() {
		armor.gameObject.renderer.enabled = false;
		ammo.gameObject.renderer.enabled = false;
	}

	private void UpdateArmor() {
		armor.SetFrameNum(hp);
	}

	public void UpdateAmmo() {
		ammo.SetFrame(0, power);
	}

	public void UpdateEmptyAmmo() {
		ammo.SetFrame(1, power);
	}

	/// <summary>
	/// Runs for an inactive gun that still has hp, or whenever force is set. The core script is
	/// notified even when lockActivation blocks the per-type activation, and this method never sets
	/// active itself.
	/// </summary>
	public void Activate(bool force = false) {
		if ((!active && hp > 0) || force) {
			if (CoreScript.I != null) {
                CoreScript.I.SendMessage("NoticeEnemyActivation", this, SendMessageOptions.DontRequireReceiver);
			}

			if (!lockActivation) {
				switch (charType) {
				case CHAR_TYPE.GUNCHAR:
					GetComponent<Gunchar>().Activate(force);
					break;
				case CHAR_TYPE.GUNDIAN:
					GetComponent<Gundian>().Activate();
					break;
				case CHAR_TYPE.DRONE:
					GetComponent<Drone>().Activate();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only Gundian has a deactivation step; other types are left unchanged.
	/// </summary>
	public void Deactivate() {
		if (active) {
			switch(charType) {
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().Deactivate();
				break;
			}
		}
	}

	public int GetGX() {
		return b.GetGX();
	}

	public int GetGY() {
		return b.GetGY();
	}

	/// <summary>
	/// Grid position relative to the current field origin rather than absolute.
	/// </summary>
	public int GetFieldGX() {
		return b.GetGX() - BlockField.GetGridX();
	}

	public int GetFieldGY() {
		return b.GetGY() - BlockField.GetGridY();
	}

	// Movement

	public void MoveUp() {
		b.MoveUp();
		AniUp();

		// Redraw trajectory (shot might be shorter for an enemy)
		DrawTrajectory();
	}

	public void MoveDown(int steps = 1) {
		b.MoveDown(steps);
		AniFall(false);

		DrawTrajectory();
	}

	public void MoveRight() {
		b.SetRight();
		AniMove();

        DrawTrajectory();
    }

	public void MoveLeft() {
		b.SetLeft();
		AniMove();
	}

	public void FlyLeft() {
		b.SetLeft();
		dir = -1;
		dirY = 0;
		AniFly();
	}

	public void FlyRight() {
		b.SetRight();
		dir = 1;
		dirY = 0;
		AniFly();
	}

	public void FlyUp() {
		b.SetUp();
		dir = 0;
		dirY = 1;
		AniFly();
	}

	public void FlyDown() {
		b.SetDown();
		dir = 0;
		dirY = -1;
		AniFly();
	}

	/// <summary>
	/// The components of dirXY are truncated to int and added to the grid position, the block snaps
	/// there, and the same values become the facing.
	/// </summary>
	public void FlyToDir(Vector2 dirXY) {
		b.gx += (int) dirXY.x;
		b.gy += (int) dirXY.y;
		b.JumpToPos();
		dir = (int) dirXY.x;
		dirY = (int) dirXY.y;
		AniFly();
	}

	// Body

	public void TurnLeft() {
		// Setting dir alone changes no visuals; each type is refreshed afterwards.
		dir = -1;

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().UpdateSpritemap();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().Init();
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().Init();
			break;
		case CHAR_TYPE.CLEANBOT:
			GetComponent<CleanBot>().Init();
			break;
		}
	}

	public void TurnRight() {
		dir = 1;

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().UpdateSpritemap();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().Init();
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().Init();
			break;
		case CHAR_TYPE.CLEANBOT:
			GetComponent<CleanBot>().Init();
			break;
		}

	}

	public int GetAngleID() {
		return angleID;
	}

	public int GetAngle() {
		// Returns the angle value from the shared table, not the index.
		return GunUtils.I.gunAngles[angleID];
	}

	public void SetAngleID(int angleID) {
		this.angleID = angleID;
	}

	public Atlas GetAtlas(ATLAS_ID atlasID) {
		// get a new atlas instance, so we
		// can modify it
		Atlas a = Atlas.GetAtlas(atlasID);

		// compute pos for facing left
		if (dir == -1) {
			// Left-facing frames sit 128 units further along the atlas than right-facing ones.
			a.startX += 128;
		}

		return a;
	}

	// Stats

	public void SetHP(int hp) {
		// Clamped to HP_MAX (8); the same value becomes both the current hp and the reference for
		// IsHPFull.
		hp = Mathf.Min(hp, HP_MAX);
		hpStart = this.hp = hp;
	}

	public int GetHP() {
		return hp;
	}

	public bool IsHPFull() {
		return hp == hpStart;
	}

	public bool AddArmor(int delta) {
		// Refused only at the cap; an increase that overshoots is clamped, e.g. hp 7 plus 3 gives
		// 8.
		if (hp < HP_MAX) {
			hp += delta;
			hp = Mathf.Min(hp, HP_MAX);
			UpdateArmor();
            return true;
		}

        return false;
	}

	public void SetPower(int power) {
		power = Mathf.Min(power, POWER_MAX);
		this.power = power;
	}

	public int GetPower() {
		return power;
	}

	public bool AddPower(int delta) {
		// Same rule as AddArmor: power 5 plus 2 gives 6.
		if (power < POWER_MAX) {
			power += delta;
			power = Mathf.Min(power, POWER_MAX);
			UpdateAmmo();
            return true;
		}

        return false;
	}

	/// <summary>
	/// Gives this gun GameSim's moves per round, marks it as the speed gun, and clears and locks
	/// all trajectories before making the first move; NextSpeedStep continues from there.
	/// </summary>
	public void InitSpeedUp() {
		steps = GameSim.I.numMovesPerRound;
		GunUtils.I.speedGun = this;

		GunUtils.I.RemoveTrajectories();
		GunUtils.I.lockTrajectories = true;
		TryMoving();
	}

	public bool UpgradeAim() {
		if (bulletVel < BULLETVEL_MAX) {
			bulletVel += BULLET_VEL_UPGRADE;
			return true;
		}

		return false;
	}

	public void NextSpeedStep() {
		// steps is decremented before the test, so with 3 steps TryMoving runs twice more after
		// InitSpeedUp's first move. Stopping, whether because the gun is busy or out of steps,
		// clears speedGun, which DrawTrajectory checks.
		if (!busy && --steps > 0) {
			TryMoving();
		} else {
			GunUtils.I.speedGun = null;
		}
	}

	// Swimming

	public void StartSwimming() {
		isSwimming = true;
		DrawTrajectory();

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().StartSwimAni();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().StartSwimAni();
			break;
		}
	}

	public void StopSwimming() {
		isSwimming = false;
		DrawTrajectory();

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().StopSwimAni();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().StopSwimAni();
			break;
		}
	}

	// Temporary push back by other guns

	public bool HasTempPush() {
		return (orgY != -1);
	}

	public void SetTempPush(int gy) {
		// Records the current row so ResetTempPush can return to it, then snaps the block to row
		// gy.
		orgY = GetGY();
		b.SetGY(gy);
		b.JumpToPos();

		DrawTrajectory();
	}

	public void ResetTempPush() {
		if (HasTempPush()) {
			b.SetGY(orgY);
			b.JumpToPos();
            
            DrawTrajectory();

            // Reset to -1 so that HasTempPush reports no push.
            orgY = -1;
		}
	}

	// Effects / Ani

	public bool ShowArmorUpgrade() {
		if(allowUpgrades && hp < HP_MAX) {
			StartCoroutine("UpdateArmorPreview");
			return true;
		}

		return false;
	}

	/// <summary>
	/// Blinks between hp+1 and hp every ITEM_PREVIEW_TIME until StopArmorUpgrade stops it by name;
	/// at hp 3 the frames go 4, 3, 4, 3. At HP_MAX the +1 is dropped.
	/// </summary>
	public IEnumerator UpdateArmorPreview() {
		int delta = 1;

		while(true) {
			if (delta + hp > HP_MAX) {
				delta = 0;
			}

			armor.SetFrameNum(hp + delta);

			delta = (delta == 1) ? 0 : 1;
			yield return new WaitForSeconds(GunUtils.I.ITEM_PREVIEW_TIME);
		}
	}

	public void StopArmorUpgrade() {
		// Stops the blinking and restores the frame for the real hp.
		StopCoroutine("UpdateArmorPreview");
		UpdateArmor();
	}

	public bool ShowAmmoUpgrade() {
		if(allowUpgrades && power < POWER_MAX) {
			StartCoroutine("UpdateAmmoPreview");
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same blinking as the armor preview, using power and POWER_MAX.
	/// </summary>
	public IEnumerator UpdateAmmoPreview() {
		int delta = 1;

		while(true) {
			if (delta + power > POWER_MAX) {
				delta = 0;
			}

			ammo.SetFrameNum(power + delta);

			delta = (delta == 1) ? 0 : 1;
			yield return new WaitForSeconds(GunUtils.I.ITEM_PREVIEW_TIME);
		}
	}

	public void StopAmmoUpgrade() {
		StopCoroutine("UpdateAmmoPreview");
		UpdateAmmo();
	}

	public void ShowSpeedUpgrade() {
		StartCoroutine("UpdateSpeedPreview");
	}

	/// <summary>
	/// Repeats a short jump at half the usual jump time every half second.
	/// </summary>
	public IEnumerator UpdateSpeedPreview() {
		while(true) {
			AniJump(ANI_JUMP_TIME / 2f);
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void StopSpeedUpgrade() {
		StopCoroutine("UpdateSpeedPreview");
	}

	public bool ShowAimUpgrade() {
		if(allowUpgrades && bulletVel < BULLETVEL_MAX) {
			StartCoroutine("UpdateAimPreview");
			return true;
		}

		return false;
	}

	public IEnumerator UpdateAimPreview() {
		int s = 0;

		while(true) {
			// s flips before each draw, so the first frame shows the trajectory with the +2
			// velocity bonus and the next without it, alternating.
			s = (s == 1) ? 0 : 1;

			DrawTrajectory(GunUtils.I.GetVelocityFromGun(this, BULLET_VEL_UPGRADE*s));
			yield return new WaitForSeconds(GunUtils.I.ITEM_PREVIEW_TIME);
		}
	}

	public void StopAimUpgrade() {
		StopCoroutine("UpdateAimPreview");
		DrawTrajectory(GunUtils.I.GetVelocityFromGun(this, 0));
		DrawTrajectory();
	}

	public void ShowIncompatibleUpgrade() {
		// Places an Incompatible marker as a child just in front of the gun;
		// StopIncompatibleUpgrade finds it by its component.
		GameObject incompatible = GameObject.Instantiate(Resources.Load("Incompatible")) as GameObject;
		incompatible.transform.parent = this.transform;
		incompatible.transform.position = new Vector3(0, 0, 0);
		incompatible.transform.localPosition = new Vector3(0, 0, -0.51f);
	}

	public void StopIncompatibleUpgrade() {
		// GetComponentInChildren returns null when no Incompatible child exists.
		Incompatible incompatible = GetComponentInChildren<Incompatible>();

		if(incompatible != null) {
			// Only the first Incompatible child found is destroyed.
			Destroy(incompatible.gameObject);
		}
	}

	public void StartSweating() {
		GameObject particle = GameObject.Instantiate(Resources.Load("SweatParticle")) as GameObject;

		particle.transform.parent = this.transform;
		particle.transform.position = new Vector3(0, 0, 0);
		particle.transform.localPosition = new Vector3(0.5f, 0, 0);
		
		// Kept in sweatParticle; StopSweating uses this field, so it must follow a StartSweating
		// call.
		sweatParticle = particle.GetComponent<ParticleSystem>();
		sweatParticle.startColor = new Color(0.835f, 0.96f, 1f, 0.5f);
	}

	public void StopSweating() {
		sweatParticle.Stop();
		// Emission stops at once and the object is destroyed a second later, giving existing
		// particles time to finish.
		Destroy(sweatParticle.gameObject, 1f);
	}

	public void Mute() {
		// Angle 0 disables firing in SetAngle, and DrawTrajectory then removes the trajectory.
		oldAngle = angleID;
		SetAngle(0);

		DrawTrajectory();
	}

	public void Unmute() {
		// Restores only while still muted; SetPrevAngle stops at 1, so 0 is reached only through
		// SetAngle.
		if(angleID == 0) {
			SetAngle(oldAngle);

			DrawTrajectory();
		}
	}

	/// <summary>
	/// Draws with a given velocity instead of the gun's own. The trajectory is highlighted when
	/// this gun is GunUtils' current one, and the target comes back as Vector2.zero when nothing
	/// was drawn.
	/// </summary>
	public Vector2 DrawTrajectory(Vector3 vel, bool forceTargetHL = false) {
        Vector2 target = Vector2.zero;

        if (!lockShotMode && !GunUtils.I.lockTrajectories && canFire && active && !inPrison && GunUtils.I.speedGun != this) {
            target = trajectory.Draw(vel, trajectoryColor, (GunUtils.I.current == this), forceTargetHL);
		}

		// Runs after the draw, so a swimming gun ends up with no trajectory even if one was just
		// drawn.
		if (!canFire || isSwimming) {
			RemoveTrajectory();
		}

        return target;
	}

	/// <summary>
	/// Same as the overload above, but the velocity comes from GunUtils for this gun.
	/// </summary>
	public Vector2 DrawTrajectory(bool forceTargetHL = false) {
		Vector2 target = Vector2.zero;

		if (!lockShotMode && !GunUtils.I.lockTrajectories && canFire && active && !inPrison && GunUtils.I.speedGun != this) {
            target = trajectory.Draw(GunUtils.I.GetVelocityFromGun(this), trajectoryColor, (GunUtils.I.current == this), forceTargetHL);
		}

		if (!canFire || isSwimming) {
			RemoveTrajectory();
		}

        return target;
	}

	public void RemoveTrajectory() {
		trajectory.Remove();
	}

	public void SetAngle(int angleID) {
		this.angleID = angleID;

		// Angle index 0 is the only one that disables firing.
		canFire = (angleID != 0);

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().UpdateAngle();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().UpdateAngle();
			break;
		}
	}

	public void SetNextAngle() {
		// Stops at the last table entry; the sound and the visual update happen only when the
		// angle actually changes.
		if (angleID < GunUtils.I.gunAngles.Length-1) {
			angleID++;
            SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle, SOUND_ID.ChangeAngle_vol);
			SetAngle(angleID);
		}
	}

	public void SetPrevAngle() {
		if (angleID > 1) {
			angleID--;
            SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle + "1", SOUND_ID.ChangeAngle_vol);
			SetAngle(angleID);
		}
	}
	
	/// <summary>
	/// Subtracts the absolute power from hp and returns the new hp. A friendly gun already at 0 hp
	/// counts as disabled, and a further hit that takes it below 0 destroys it like an enemy.
	/// Example: a friendly gun with 1 hp hit for 1 drops to 0 and is disabled; a second hit of 1
	/// takes it to -1 and removes it. Drones are never destroyed on this path.
	/// </summary>
	public int Hit(int power, Gun owner, bool melee = false) {
		// Read before the damage, since hp changes on the next line.
		bool wasRescued = (hp == 0 && !isEnemy);
		hp -= Mathf.Abs(power);
		
		Explosion.Create(gameObject);
		
		// drone self destruct
		if(charType == CHAR_TYPE.DRONE && melee) {
			GetComponent<Drone>().Explode();
		}
		
		if (hp <= 0) {
			bool isDrone = (GetComponent<Drone>() != null);
			
			SoundManager.SM.PlaySound(SOUND_ID.Hit, SOUND_ID.Hit_vol);
			SoundManager.SM.PlaySound(SOUND_ID.Explosion, SOUND_ID.Explosion_vol);

			Smoke.Create(gameObject, 5, 1);

			if ((isEnemy || (!isEnemy && wasRescued && hp < 0)) && !isDrone) {
				b.CreateGunHitParticles(30);
				// Dropped from the shared gun list before the object is destroyed.
				GunUtils.I.guns.Remove(this);

				if(GameManager.GM.currentMap != MAP_ID.SPACE_SHIP) {
					int lootID;
					// Random.Range with int bounds excludes the maximum, so this is 1; it becomes
					// 0 when dataObj.loot is 0 or below.
					int loot = UnityEngine.Random.Range(1, 2);

					if(dataObj.loot <= 0) {
						loot = 0;
					}

					for(int i=0; i<loot; i++) {
						// Each drop is item 2 or item 3 with equal odds.
						if(UnityEngine.Random.value > 0.5f) {
							lootID = 2;
						} else {
							lootID = 3;
						}

						Item.Create(lootID, GetGX(), GetGY(), BlockField.BF.gameObject, true);
					}
				}

				Destroy(gameObject);
			} else {
				b.CreateGunHitParticles(5);

				// Negative hp is clamped to 0, which marks the gun as disabled for the next Hit.
				hp = 0;
				active = false;

				UpdateArmor();

				SendMessage("SetDamageAni", this, SendMessageOptions.DontRequireReceiver);
			}

			if(CoreScript.I != null) {
				CoreScript.I.SendMessage("NoticeGunHit", this, SendMessageOptions.DontRequireReceiver);
			}
		} else {
			SoundManager.SM.PlaySound(SOUND_ID.Hit, SOUND_ID.Hit_vol);
			b.CreateGunHitParticles(3);

			Smoke.Create(gameObject, 2, 1f);

			UpdateArmor();

			if (CoreScript.I != null) {
				CoreScript.I.SendMessage("NoticeGunHit", this, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// Negative for guns destroyed by this hit.
		return hp;
	}

	public void Remove() {
		// remove from gun list
		GunUtils.I.guns.Remove(this);
		
		// remove gun game object
		Destroy(gameObject);
	}

	// Actions

	public void CheckBottomBlockAction() {
		// Starts swimming when the cell directly below is liquid; nothing here stops swimming.
		if (BlockLevel.GetCell(GetGX(), GetGY()-1).type == BLOCK_TYPE.LIQUID) {
			StartSwimming();
		}
	}

	public void CheckCarrying() {
		// Only friendly guns are checked: carrying starts when a friendly gun stands one cell
		// above and stops when none does.
		if (!isEnemy) {
			if (GunUtils.I.PickGunAt(GetGX(), GetGY()+1) != null && !GunUtils.I.PickGunAt(GetGX(), GetGY()+1).isEnemy) {
				if(!isCarrying) {
					StartCarry();
				}
			} else {
				if(isCarrying) {
					StopCarry();
				}
			}
		}
	}

	public void StartCarry() {
		// Carrying makes the gun inactive and hides its counters; StopCarry reverses each of these
		// steps.
		active = false;
		isCarrying = true;

		DeactivateInfos();

		StartSweating();

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().StartCarryAni();
			break;
		}
	}

	public void StopCarry() {
		active = true;
		isCarrying = false;

		ActivateInfos();

		StopSweating();

		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().StopCarryAni();
			break;
		}
	}

	public void Repair() {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().EndDamageAni();
			break;
		}
	}

	public void StartShootAni() {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().StartShootAni();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().StartShootAni();
			break;
		}
	}

	// Movements

	public void AniJump(float time) {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().AniJump(time);
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().AniJump(time);
			break;
		}
	}

	public void AniUp() {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().AniUp();
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().AniUp();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().AniUp();
			break;
		}
	}

	public void AniFall(bool ani) {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().AniFall(ani);
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().AniFall(ani);
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().AniFall(ani);
			break;
		}
	}

	public void AniMove() {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().AniMove();
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().AniMove();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().AniMove();
			break;
		case CHAR_TYPE.CLEANBOT:
			GetComponent<CleanBot>().AniMove();
			break;
		}
	}

	public void AniFly() {
		switch(charType) {
		case CHAR_TYPE.DRONE:
			GetComponent<Drone>().AniFly();
			break;
		}
	}

	public void TryMoving(bool enemies = false) {
		// enemies is passed through unchanged; CleanBot has no case here, so it does not move
		// through this call.
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().TryMoving(enemies);
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().TryMoving(enemies);
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().TryMoving(enemies);
			break;
		case CHAR_TYPE.DRONE:
			GetComponent<Drone>().TryMoving(enemies);
			break;
		}
	}

	public void FinishAni() {
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			GetComponent<Gunchar>().FinishAni();
			break;
		case CHAR_TYPE.WUTZI:
			GetComponent<Wutzi>().FinishAni();
			break;
		case CHAR_TYPE.GUNDIAN:
			GetComponent<Gundian>().FinishAni();
			break;
		}
	}
}
