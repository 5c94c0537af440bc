/*
 * Keeps the level's list of characters (Gun) and animals, builds new characters from prefabs under
 * Resources, and runs a turn over them. InitFireGuns clears the shared bullet list, the
 * nextGunIndex cursor and current. PrepareNextGun then sets current to the next ready character,
 * and StartAction or FireGun act on it. The crosshair marks a player character chosen by index
 * order in guns, which SortGunOrder arranges by column. UpdateGunPos applies one physics step, in
 * which guns fight, get pushed up, fall or are removed. Awake must run first, since it sets the
 * static instance and both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunUtils : MonoBehaviour {
	/// <summary>
	/// Set in Awake and used by other scripts to reach this component, so only one instance is
	/// expected per scene.
	/// </summary>
	public static GunUtils I;	
	
	/// <summary>
	/// Index order here drives the turn cursor and crosshair cycling; UpdateGunPos removes
	/// destroyed entries in place.
	/// </summary>
	public List<Gun> guns;
	public List<GameObject> animals;
	/// <summary>
	/// The character that the crosshair marks and that StartAction and FireGun act on; InitFireGuns
	/// clears it and PrepareNextGun sets it.
	/// </summary>
	public Gun current;
	public Crosshair crosshair;
	public Crosshair crosshairHUD;
	
	/// <summary>
	/// Cursor into guns that GetNextGun advances; only InitFireGuns rewinds it to 0.
	/// </summary>
	public int nextGunIndex;
	public int walkingGuns;
	
	public bool introMode = true;
	
	public Gun speedGun;
	
	public bool lockTrajectories;
	public GameObject observer;
	
	public float ITEM_PREVIEW_TIME = 0.2f;
	
	public int[] gunAngles = new int[23] { 0, 2, 4, 5, 7, 9, 11, 13, 15, 17, 18, 20, 22, 24, 27, 30, 34, 40, 50, 60, 70, 80, 90 };
	
	float JUMP_HEIGHT = 0.2f;
	float BODY_ANI = 0.05f;
	public float ANI_JUMP_TIME = 0.2f;
	
	public static string PATH = "Chars/";
	public static string NAME_GUNCHAR = "Gunchar";
	
	/// <summary>
	/// Rotates p counter-clockwise by deg degrees in the XY plane. z is kept.
	/// E.g. (0,1) by 90 gives about (-1,0).
	/// </summary>
	public static Vector3 RotateXY(Vector3 p, float deg) {
		float _c = Mathf.Cos(deg*Mathf.Deg2Rad);
		float _s = Mathf.Sin(deg*Mathf.Deg2Rad);
		float x = p.x * _c - p.y * _s;
		float y = p.y * _c + p.x * _s;
		
		return new Vector3(x, y*1, p.z);
	}
	
	/// <summary>
	/// Null entries are skipped, and DontRequireReceiver lets animals without a Scare handler
	/// ignore the message instead of raising an error.
	/// </summary>
	public void ScareAnimals(int gx, int gy) {
		for(int i = 0; i < animals.Count; i++) {
			if(animals[i] != null) {
				animals[i].SendMessage("Scare", new Vector2(gx, gy), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void ScareLittleAnimals(int gx, int gy) {
		for(int i = 0; i < animals.Count; i++) {
			if(animals[i] != null) {
				animals[i].SendMessage("ScareLittle", new Vector2(gx, gy), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// SendMessage takes one argument, so the range travels in the z component beside the grid
	/// position.
	/// </summary>
	public void ShooAwayAnimals(int gx, int gy, float range = 4) {
		for(int i = 0; i < animals.Count; i++) {
			if(animals[i] != null) {
				animals[i].SendMessage("ShooAway", new Vector3(gx, gy, range), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public Gun Create(CHAR_TYPE charType, int gx, int gy, GameObject parent) {
		GameObject obj = null;
						
		switch(charType) {
		case CHAR_TYPE.GUNCHAR:
			obj = (GameObject) Instantiate(Resources.Load(GunUtils.PATH+"Gun"));
			break;
		case CHAR_TYPE.GUNDIAN:
			obj = (GameObject) Instantiate(Resources.Load(GunUtils.PATH+"Gundian"));
			break;
		case CHAR_TYPE.DRONE:
			obj = (GameObject) Instantiate(Resources.Load(GunUtils.PATH+"Drone"));
			break;
		case CHAR_TYPE.WUTZI:
			obj = (GameObject) Instantiate(Resources.Load(GunUtils.PATH+"Wutzi"));
			break;
		case CHAR_TYPE.CLEANBOT:
			obj = (GameObject) Instantiate(Resources.Load(GunUtils.PATH+"CleanBot"));
			break;
		}
		
		// The new object is registered as a GUN block with tileID 0 at the given cell before its
		// Gun component is tagged and added to guns.
		obj.transform.parent = parent.transform;
		Block block = obj.GetComponent<Block>();
		block.tileID = 0;
		block.type = BLOCK_TYPE.GUN;
		block.SetPos(gx, gy);
		block.AdaptOldPos();
		
		Gun gun = obj.GetComponent<Gun>();
		gun.charType = charType;
		guns.Add(gun);
			
		return obj.GetComponent<Gun>();
	}
	
	public void ResetTempPush() {
		int count = guns.Count;
		for(int i = 0; i < count; i++) {
			guns[i].ResetTempPush();
		}
	}
	
	/// <summary>
	/// Writes -1 into orgY on every gun in the list.
	/// </summary>
	public void UpdateTempPush() {
		int count = guns.Count;
		for(int i = 0; i < count; i++) {
			Gun g = guns[i];
			g.orgY = -1;
		}
	}
	
	/// <summary>
	/// Sorting uses squared distance, which gives the same order as true distance without a square
	/// root. If source is itself a player it has distance 0 and comes back first. At least one
	/// player must be in guns, or indexing playerObjs[0] throws.
	/// </summary>
	public Gun GetClosestPlayer(Gun source) {
		int count = guns.Count;
		Gun g;
		
		List<GameObject> playerObjs = new List<GameObject>();
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(g.isPlayer) {
				playerObjs.Add(g.gameObject);
			}
		}
		
		playerObjs.Sort(delegate(GameObject a, GameObject b) {
			Vector3 distA = a.transform.position - source.transform.position;
			Vector3 distB = b.transform.position - source.transform.position;
			
			if(distA.sqrMagnitude > distB.sqrMagnitude) return (1);
			else if(distA.sqrMagnitude < distB.sqrMagnitude) return (-1);
			
			return(0);
		});
		
		return(playerObjs[0].GetComponent<Gun>());
	}
	
	/// <summary>
	/// Only active enemies receive AdjustAim.
	/// </summary>
	public void AdjustAims() {
		int count = guns.Count;
		Gun g;
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(g.isEnemy && g.active) {
				g.SendMessage("AdjustAim", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void ResetMutes() {
		int count = guns.Count;
		Gun g;
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(!g.isEnemy && g.active) {
				g.Unmute();
			}
		}
	}
	
	/// <summary>
	/// Counts player characters still in guns. Because UpdateGunPos removes destroyed guns, this
	/// turns false once the last player has been removed.
	/// </summary>
	public bool IsGunTeamAlive() {
		int count = guns.Count;
		Gun g;
		int c = 0;
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(g.isPlayer) {
				c++;
			}
		}
		
		return(c > 0);
	}
	
	/// <summary>
	/// Returns the first match in list order, or null.
	/// </summary>
	public Gun FindByLabel(string label) {Gun g;;
		int count = guns.Count;
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(g.label == label) {
				return(g);
			}
		}
			
		return(null);
	}
	
	public void ActivateGunchars() {
		int count = guns.Count;
		Gun g;
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(!g.isEnemy && isReadyForAction(g)) {
				g.ActivateInfos(true);
			}
		}
	}
	
	public void ActivateEnemies() {
		int count = guns.Count;
		Gun g;
		
		for(int i = 0; i < count; i++) {
			g = guns[i];
			// On the SPACE_SHIP map no enemy is activated here.
			if(g.isEnemy && InFireRange(g) && GameManager.GM.currentMap != MAP_ID.SPACE_SHIP) {
				g.Activate(false);
			}
		}
	}
	
	public void DrawTrajectories() {
		if(lockTrajectories == false) {
			int count = guns.Count;
			Gun g;
		
			for(int i = 0; i < count; i++) {			
				g = guns[i];
				g.DrawTrajectory();
			}
		}
	}
	
	public void RemoveTrajectories() {	
		int count = guns.Count;
		
		// The shared aim indicator is hidden before each gun's trajectory is removed.
		Aim.I.Hide();
		
		for(int i = 0; i < count; i++) {			
			Gun g = guns[i];
			g.RemoveTrajectory();
		}
	}
	
	public void MuteCurrentGun() {
		if(current != null) {	
			// Angle id 0 unmutes the gun. Any other id mutes it and rewinds the turn through
			// GameSim.I.InitFireGuns.
			if(current.GetAngleID() != 0) {
				current.Mute();
				if(CoreScript.I != null) {
					CoreScript.I.SendMessage("NoticeGunMute", current, SendMessageOptions.DontRequireReceiver);
				}
				GameSim.I.InitFireGuns();
			}
			else {
				current.Unmute();
				if(CoreScript.I != null) {
					CoreScript.I.SendMessage("NoticeGunUnmute", current, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Guns are sorted by column before CycleCrosshair(1), so the crosshair lands on the leftmost
	/// eligible player.
	/// </summary>
	public void InitCrosshair() {
		GameObject obj = (GameObject) Instantiate(Resources.Load("Crosshair"));
		crosshair = obj.GetComponent<Crosshair>();
		Crosshair.I.Show();
	
		SortGunOrder();
		CycleCrosshair(1);
	}
	
	public void RemoveCrosshair() {
		Crosshair.I.Hide();
		if(crosshair != null) {
			Destroy(crosshair.gameObject);
		}
	}
	
	public void SetCrosshair(Gun g) {
		// current already points at g when the previous gun redraws, so that redraw happens with
		// it no longer current.
		if(current != null && current != g) {
			Gun prev = current;
			current = g;
			prev.DrawTrajectory();
		}
		
		current = g;
		current.DrawTrajectory();
		// Places the crosshair half a cell left and half a cell up from the gun's transform.
		crosshair.transform.position = g.transform.position + new Vector3(-0.5f, 0.5f, 0);
	}
	
	public void CycleGunAngle(int dir) {
		if(current != null) {
			// A dir of 0 steps to the next angle and any other value to the previous one.
			if(dir == 0) {
				current.SetNextAngle();
			}
			else {
				current.SetPrevAngle();
			}
			current.DrawTrajectory();
			if(observer != null) {
				observer.SendMessage("NoticeGunAngleCycle", current.GetAngleID(), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// The search starts at current's own index; FindNextCrosshair rejects current, so the first
	/// other eligible gun in that direction wins. There is no wrap-around. For example, with
	/// current at index 2 of 4, dir 1 tests index 2 (rejected) and then 3; if 3 is ineligible,
	/// current is kept. Values of dir other than 1 and -1 change nothing.
	/// </summary>
	public void CycleCrosshair(int dir) {
		int id = 0;
		int count = guns.Count;
		
		if(current != null) {
			for(int i = 0; i < count; i++) {
				if(current == guns[i]) {
					id = i;
					break;
				}
			}
		}
		
		if(dir == 1) {
			for(int i = id; i < count; i++) {
				if(FindNextCrosshair(guns[i]) == true) break;
			}
		}
		else if(dir == -1) {
			for(int i = id; i >= 0; i--) {
				if(FindNextCrosshair(guns[i]) == true) break;
			}
		}
	}
	
	/// <summary>
	/// A gun is eligible when it is an active player that is not swimming, not in prison and not
	/// already current.
	/// </summary>
	bool FindNextCrosshair(Gun g) {
		if(g != current && g.isPlayer && !g.isSwimming && !g.inPrison && g.active) {
			SetCrosshair(g);
			return(true);
		}
		
		return(false);
	}
	
	/// <summary>
	/// Must be called before PrepareNextGun so the cursor starts again at index 0.
	/// </summary>
	public void InitFireGuns() {
		Bullet.bullets = new List<Bullet>();
		nextGunIndex = 0;
		current = null;
	}
	
	public bool PrepareNextGun() {
		current = GetNextGun();
		return(current != null);
	}
	
	public bool isReadyForAction(Gun g) {
		return(g.isSwimming == false && g.inPrison == false && g.active && g.action != CHAR_ACTION.OFF);
	}
	
	/// <summary>
	/// current must be set. Only FIRE and MOVE do anything here; any other action returns OFF.
	/// </summary>
	public CHAR_ACTION StartAction() {
		Gun testGun = current;
		CHAR_ACTION res = CHAR_ACTION.OFF;		
		
		if(testGun.action == CHAR_ACTION.FIRE) {
			FireGun();
			res = CHAR_ACTION.FIRE;
		}
		else if(testGun.action == CHAR_ACTION.MOVE) {
			testGun.TryMoving(true);
			res = CHAR_ACTION.MOVE;
		}
		
		return(res);
	}
	
	public void FireGun() {
		Gun testGun = current;
		
		// A gun fires only when it is ready and its angle id is non-zero.
		if(isReadyForAction(testGun) && testGun.GetAngleID() != 0) {
			GameObject bulletObj = (GameObject) Instantiate(Resources.Load("Bullet"));
			bulletObj.transform.parent = BlockField.BF.transform;
			
			Bullet b = bulletObj.GetComponent<Bullet>();
			b.owner = testGun;
			b.power = testGun.GetPower();
			// The spawn point is offset half a cell right and down, mirroring the crosshair
			// offset.
			b.pos = testGun.transform.position + new Vector3(0.5f, -0.5f, 0);
			b.vel = GetVelocityFromGun(testGun);
			Bullet.bullets.Add(b);
			testGun.UpdateEmptyAmmo();
			
			testGun.StartShootAni();
			
			SoundManager.SM.PlaySound(SOUND_ID.Shot,SOUND_ID.Shot_vol);
			ScareAnimals(testGun.GetGX(), testGun.GetGY());
		}
	}
	
	public void ReloadGuns() {
		int count = guns.Count;
		
		for(int i = 0; i < count; i++) {
			guns[i].UpdateAmmo();
		}
	}
	
	public bool MoveGuns() {
		bool res = false;
				
		int count = guns.Count;
		Gun g;
		// Guns are visited from the last index to the first.
		for(int i = count - 1; i >= 0; i--) {
			g = guns[i];
			g.TryMoving();
		}
		
		return(res);
	}
	
	// Util
	public Gun PickGunAt(int gx, int gy) {
		Gun g;
		int count = guns.Count;
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(g.GetGX() == gx && g.GetGY() == gy) {
				return(g);
			}
		}
		
		return(null);
	}
	
	public Gun PickGunAt(int gx, int gy, Gun exclude) {
		Gun g;
		int count = guns.Count;
		for(int i = 0; i < count; i++) {
			g = guns[i];
			if(g.GetGX() == gx && g.GetGY() == gy && g != exclude) {
				return(g);
			}
		}
		
		return(null);
	}
	
	/// <summary>
	/// The upward vector (0, bulletVel+delta) is rotated by -(dir*angle). For example, with dir 1
	/// and angle 30 the rotation is clockwise, giving x = 0.5v and y ≈ 0.866v. With dir -1 the x
	/// component flips.
	/// </summary>
	public Vector3 GetVelocityFromGun(Gun g, int delta = 0) {
	return(RotateXY(new Vector3(0, g.bulletVel+delta, 0), g.dir * g.GetAngle() * -1));
	}
	
	/// <summary>
	/// nextGunIndex is a cursor into guns; each call resumes
	/// where the last stopped. Non-player characters set to FIRE at angle id 0 are skipped, and
	/// null is returned once the cursor reaches the end.
	/// </summary>
	public Gun GetNextGun() {
		Gun g = null;		
		int count = guns.Count;
		bool unshot = false;		
		
		// An empty list and a cursor already at the end both return null.
		if(guns.Count > 0 && nextGunIndex < count) {
			while(nextGunIndex < count) {			
				g = guns[nextGunIndex];
				nextGunIndex++;
				
				unshot = false; 
				if(!g.isPlayer && g.action == CHAR_ACTION.FIRE && g.GetAngleID() == 0) {
					unshot = true;
				}
				if(isReadyForAction(g) && unshot == false) {
					return(g);
				}
			}			
		}
		else return(null);
		
		return(null);
	}
	
	public bool IsBusy() {
		int count = guns.Count;
		for(int i = 0; i < count; i++) {
			if(guns[i].busy) {
				return(true);
			}
		}
			
		return(false);
	}
	
	/// <summary>
	/// The column difference is signed. With gun at x=10 and fireRange 3, a player at 8 gives 2,
	/// which is in range. A player at 6 gives 4, which is out of range. A player at 15 gives -5,
	/// which counts as in range.
	/// </summary>
	public bool InFireRange(Gun gun) {
		Gun testGun;
		int count = guns.Count;
		
		for(int i = 0; i < count; i++) {
			testGun = guns[i];	
			if(testGun != gun) {
				if(testGun.isPlayer && !testGun.inPrison && !testGun.isSwimming && testGun.active) {
					if(gun.GetGX() - testGun.GetGX() <= gun.dataObj.fireRange) {
						return(true);
					}
				}
			}
		}
		
		return(false);
	}
	
	/// <summary>
	/// True when any active, free, non-swimming player stands at the gun's column or to its left.
	/// </summary>
	public bool IsPlayerBehind(Gun gun) {
		Gun testGun;
		int count = guns.Count;
		
		for(int i = 0; i < count; i++) {
			testGun = guns[i];	
			if(testGun != gun) {
				if(testGun.isPlayer && !testGun.inPrison && !testGun.isSwimming && testGun.active) {
					if(testGun.GetGX() <= gun.GetGX()) {
						return(true);
					}
				}
			}
		}
		
		return(false);
	}
	
	public void SortGunOrder() {
		// Ascending by grid column. List.Sort is not stable, so guns in the same column may swap
		// places.
		guns.Sort(delegate(Gun g1,Gun g2) { 
			return g1.GetGX().CompareTo(g2.GetGX()); 
		});
	}
	
	public bool UpdateGunPos(GUN_UPDATE mode) {		
		bool gunSnapRequired = false;
		bool destroyed = false;
		int gx,gy;
		Gun g;
		
		// The index is advanced by hand because RemoveAt shifts later entries down; it only moves
		// on when the current gun stays.
		for(int i = 0; i < guns.Count; ) {
			g = guns[i];
			
			// Guns that ignore physics skip both activation and movement.
			if(g.ignorePhysics == false) {
				
				if(g.active == false && g.isNPC == false && InFireRange(g) == true) {
                    if (g.isUniDir == false || (g.isUniDir == true && IsPlayerBehind(g) == true)){
                        if (GameManager.GM.currentMap != MAP_ID.SPACE_SHIP)
                        {
                            g.Activate(false);
                        }
                    }
				}
				// A one-directional gun turns off again once no player is at or left of it.
				if(g.active == true && g.isUniDir == true && IsPlayerBehind(g) == false) {
					g.Deactivate();
				}
				
				GameObject obj = g.gameObject;
				Block b = g.GetComponent<Block>();
		
				gx = b.GetGX();
				gy = b.GetGY();
				
				destroyed = false;
				
				// When the gun's cell holds a block or another gun, opposing sides fight;
				// otherwise the gun is pushed up one cell.
				if(mode == GUN_UPDATE.UP || mode == GUN_UPDATE.BOTH) {					
                    // Collided with something at its current position?
                    if (BlockLevel.GetBlockType(obj) != BLOCK_TYPE.EMPTY || PickGunAt(gx, gy, g) != null)
                    {
                        // Is it colliding with another gun? (I.e., running into a player?)
                        if (PickGunAt(gx, gy, g) != null && PickGunAt(gx, gy, g).isEnemy != g.isEnemy)
                        {
                            // Both hits use HP read before either hit lands, so the outcome does
                            // not depend on which of the two is processed first. A harmless gun
                            // neither hits nor is hit.
                            Gun pg = PickGunAt(gx, gy, g);
							int hp = pg.GetHP();
							int ownHP = g.GetHP();
                            if (!g.isHarmless && !pg.isHarmless) {
                                g.Hit(hp, pg);
                                pg.Hit(ownHP, g);
                            }
                        }
                        else
                        {
                            g.MoveUp();
                            gunSnapRequired = true;
                            
                            if (g.isSwimming == true) {
                                g.StopSwimming();
                            }
                        }
                    }
				}
				
				// gunSnapRequired is not reset per gun, so once any gun snaps during this call,
				// later guns skip the downward phase.
				if(g.HasTempPush() == false && g.isFlying == false && gunSnapRequired == false) {
					//GUN_UPDATE.DOWN
					if(mode == GUN_UPDATE.DOWN || mode == GUN_UPDATE.BOTH) {
						if(BlockLevel.GetBlockType(obj, 0, -1) == BLOCK_TYPE.EMPTY && g.busy == false) {
							Gun pg = PickGunAt(gx,gy-1);
							if(pg == null || pg.isEnemy != g.isEnemy) { // Only move up to another player, but not beyond!
								g.MoveDown();
								
								//Standing on something?
								if(PickGunAt(gx,gy+1) == null) {
									gunSnapRequired = true;							
								}
							}
						}
						
						// Slipping out of bounds
						if(g.GetFieldGY() < BlockField.GetBottomLimit() || (g.isNPC == false && g.GetGX() < BlockField.GetGridX()) ) {
							destroyed = true;
						}
					}
				}
				b.AdaptOldPos();
				
				if(destroyed == true) {
					// Listeners get the label before the object is destroyed and its entry
					// removed.
					if(CoreScript.I != null) {
						CoreScript.I.SendMessage("NoticeGunRemoved", g.label, SendMessageOptions.DontRequireReceiver);
					}
					Destroy(obj);
					guns.RemoveAt(i);
				}
				else {
					g.CheckCarrying();
					i++;
				}
			}
			else {
				i++;
			}
		}
		
		// A level restart follows the loop whenever no player character remains.
		if(IsGunTeamAlive() == false) {
			GameManager.RestartLevel();
		}
							
		return(gunSnapRequired);
	}
	
	void Awake() {
		I = this;
		// Any lists assigned in the inspector are replaced with empty ones here.
		guns = new List<Gun>();
		animals = new List<GameObject>();
	}
}
