/*
 * Represents one occupant of the grid: it keeps its grid position in gx/gy and the previous one in
 * ogx/ogy, animates moves and resolves hits. Move methods snap to the current position, change the
 * coordinate and then run Scroll, which slides the transform by dx,dy over GameSim's mode time and
 * snaps again before neighbours refresh their decoration. Hit branches on type: guns pass damage
 * on, items are collected, and other blocks lose hp, get a Damage overlay, or are removed through
 * Remove, which clears the BlockField cell and asks neighbours to recheck. The static observer
 * gets hit notices through SendMessage.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {

	public bool isTerrain = true;
	public float shade = 1f;

	public static GameObject observer;
	public static int BLOCK_TYPE_COL_COUNT = 9;
	public static int PIXEL_SIZE = 32;

	public Spritemap spritemap;
	public int tileID;
	public BLOCK_TYPE type;
	public int hp;
	public int gx,gy;
	public int ogx,ogy;
	public bool isBG,isFG;
	public bool fromUser;
	public int variations;
	public bool isDropping;
	/// <summary>
	/// MeshFilter.mesh hands back this object's own mesh instance, so the colour written to every
	/// vertex leaves other objects that share the mesh unchanged.
	/// </summary>
	public static void Colorize(GameObject go, Color c) {
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Vector3[] verts = mesh.vertices;
		Color[] colors = new Color[verts.Length];
		
		for(int i = 0; i < verts.Length; i++){
			colors[i] = c;
		}
		
		mesh.colors = colors;
	}
	public Damage damage;

	public int GetTileID() {
		return tileID;
	}
	public BLOCK_TYPE GetBlockType() {
		return type;
	}
	/// <summary>
	/// Setters store the previous coordinate in ogx/ogy before overwriting it and do not move the
	/// transform.
	/// </summary>
	public void SetGX(int gx) {
		ogx = this.gx;
		this.gx = gx;
	}
	public void SetGY(int gy) {
		
		ogy = this.gy;
		this.gy = gy;
	}
	public int GetGX() {
		return gx;
	}
	public int GetGY() {
		return gy;
	}
	public int GetOGX() {
		return ogx;
	}
	public int GetOGY() {
		return ogy;
	}
	/// <summary>
	/// Records the old position, then moves the transform at once without any slide.
	/// </summary>
	public void SetPos(int gx, int gy) {
		ogx = this.gx;
		ogy = this.gy;
		this.gx = gx;
		this.gy = gy;

		JumpToPos();
	}
	/// <summary>
	/// Marks the current position as the old one, so old and new compare equal afterwards.
	/// </summary>
	public void AdaptOldPos() {
		ogx = gx;
		ogy = gy;
	}

	/// <summary>
	/// JumpToPos first ends any unfinished slide at an exact grid position; the coordinate changes
	/// before Scroll starts, so gx/gy already hold the destination while the slide plays.
	/// </summary>
	public void MoveUp() {
		JumpToPos();
		gy++;
		StartCoroutine( Scroll(0, 1) );
	}
	/// <summary>
	/// For gy 10 and steps 3, gy becomes 7, the transform slides down 3 units and animals near the
	/// destination are scared with value 2.
	/// </summary>
	public void MoveDown(int steps = 1) {
		JumpToPos();
		gy-=steps;
		StartCoroutine( Scroll(0, -steps) );
		GunUtils.I.ShooAwayAnimals(gx,gy,2f);
	}
	public void MoveLeft() {
		JumpToPos();
		gx--;
		StartCoroutine( Scroll(-1, 0) );
		
	}
	public void MoveRight() {
		JumpToPos();
		gx++;
		StartCoroutine( Scroll(1, 0) );
	}

	/// <summary>
	/// These variants change a coordinate by one, keep the old value in ogx or ogy and snap without
	/// sliding.
	/// </summary>
	public void SetUp() {
		ogy = gy;
		gy ++;
		JumpToPos();
	}
	public void SetDown() {
		ogy = gy;
		gy --;
		JumpToPos();
	}
	public void SetLeft() {
		ogx = gx;
		gx --;
		JumpToPos();
	}
	public void SetRight() {
		ogx = gx;
		gx ++;
		JumpToPos();
	}

	void Awake() {
		spritemap = gameObject.GetComponent<Spritemap>();
	}

	void Start () {

	}

	/// <summary>
	/// Returns true when a bullet flies on (items, blocks that had no hp); gun hits and blocks that
	/// had hp return false, even when this hit breaks them, so the bullet stops there.
	/// </summary>
	public bool Hit(int power, Gun owner, bool isTNT=false,bool hideExplosion=false) 
	{
		// hideExplosion suppresses the animal scare, the explosion and the light-hit sound and
		// particles, but not the sound played when hp reaches zero.
		if(!hideExplosion) {
			GunUtils.I.ShooAwayAnimals(GetGX(),GetGY(),4f);
		}
		bool destroyed = true;

		if(type == BLOCK_TYPE.GUN) {
			Gun g = GetComponent<Gun>();
			// && binds tighter than ||, so a shot without an owner always hurts the gun, while an
			// owner's shot hurts only another gun of the other side; a shot at its own or a
			// friendly gun leaves destroyed true and the bullet passes.
			if(owner == null || g != owner && g.isEnemy != owner.isEnemy) {
				g.Hit(power,owner);
				destroyed = false;
			}
		} else if (type == BLOCK_TYPE.ITEM) {
			// Only a non-enemy shooter collects the item, but true is returned either way, so the
			// bullet flies on.
			if(owner != null && !owner.isEnemy) {
				Item.CollectAndRemoveItem(GetComponent<Item>());
				if(observer != null) 
					observer.SendMessage("ItemHitMessage",tileID,SendMessageOptions.DontRequireReceiver);
			}
			destroyed = true;
		} else {
			if(observer != null) 
				observer.SendMessage("BlockHitMessage",tileID,SendMessageOptions.DontRequireReceiver);
			// hp is tested before the reduction, and only such blocks show the explosion, and only
			// if they aren't liquid.
			if(hp > 0) {
				destroyed = false;

				if(!hideExplosion && type != BLOCK_TYPE.LIQUID)
					Explosion.Create(gameObject);
			}

			// reduce hp
			if(hp != 99 && hp != 88) hp-=power;
			// Together with the line above, hp 99 and 88 ignore power, and 88 drops to zero only
			// on a TNT hit.
			if(hp == 88 && isTNT) 
				hp=0;
			// Example: hp 3 hit with power 5 gives -2, clamped to 0, which takes the removal
			// branch below.
			hp = Mathf.Max(hp,0);

			if(hp <= 0) {
				
				SoundManager.I.PlaySound(SOUND_ID.Block,SOUND_ID.Block_vol);

				// Tiles 138 and 139 are not removed here; their TerrainBlock ignition takes over
				// instead.
				if(tileID == 138) { // tnt
					GetComponent<TerrainBlock>().IgniteTNT();
				} else if(tileID == 139) { // fuse
					GetComponent<TerrainBlock>().IgniteFuse();
				} else {
					// create item
					int itemID = Item.GetBlockToItemID(tileID);
					if(itemID > 0) {
						float chanceDrop = TerrainBlock.GetChanceFromTileID(tileID);
						
						// A drop happens only when Random.value exceeds the tile's chance, so a
						// higher chance makes drops rarer: with 0.7, about 30% of breaks drop an
						// item.
						if(Random.value > chanceDrop) {
							Block itemBlock = Item.Create(itemID, GetGX(), GetGY(), BlockField.BF.gameObject,true);

							if(observer != null) 
								observer.SendMessage("NoticeBlockItem",itemBlock,SendMessageOptions.DontRequireReceiver);
						}
					}

					// Particles are spawned before Remove destroys this object.
					CreateMixedParticles(4);
					Remove();
				}

			} else {
				if(!hideExplosion) {
					SoundManager.I.PlaySound(SOUND_ID.Block,SOUND_ID.Block_vol);
					CreateMixedParticles(1);
				}

				// wasser oben ändern
				if(type == BLOCK_TYPE.LIQUID) {
					// Checks the cell above (gy+1) and turns tile 74 into 73 with its water-top
					// animation.
					Cell upper=BlockLevel.GetCell(gx,gy+1);
					if(upper.type== BLOCK_TYPE.LIQUID && upper.tileID==74) {
						upper.tileID=73;
						upper.block.GetComponent<TerrainBlock>().StartWaterTopAni();
					}
				}

				// Blocks with hp 99 or 88 get no damage overlay.
				if( hp != 99 && hp!=88) {
					if(damage != null) {
						damage.Set(hp);
					} else {
						// The first non-fatal hit creates the overlay and keeps it in damage;
						// hp+power restores the hp before this hit, e.g. 3 left after power 2
						// gives total 5.
						GameObject go = (GameObject) Instantiate(Resources.Load("Damage"));
						go.transform.parent = transform;
						go.transform.position = new Vector3(0,0,0);
						go.transform.localPosition = new Vector3(0,0,-0.1f);						
						damage = go.GetComponent<Damage>();
						Colorize(go,BlockLevel.GetTypeInfo(tileID).colVar1);

						damage.total=hp+power;
						damage.Set(hp);
					}


					if(tileID==140) {
						GetComponent<TerrainBlock>().ShowShipDamage();
					}
				}
			}
		}
		return destroyed;
	}

	/// <summary>
	/// The grid cell is cleared before neighbours are asked to recheck their decoration, and the
	/// object leaves objectsToWait before it is destroyed.
	/// </summary>
	public void Remove() {

		BlockField.GetCell(gx,gy).Clear();


		CheckBottomTopping();
		
		BlockField.I.objectsToWait.Remove(gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// Three bursts, one per colour variant of the tile, each with emission rate cnt*15.
	/// </summary>
	public void CreateMixedParticles(int cnt) {
		string idParticle = "TerrainParticle";
		CreateParticle(idParticle, BlockLevel.GetTypeInfo(tileID).colVar1, cnt);
		CreateParticle(idParticle, BlockLevel.GetTypeInfo(tileID).colVar2, cnt);
		CreateParticle(idParticle, BlockLevel.GetTypeInfo(tileID).colVar3, cnt);

	}

	/// <summary>
	/// Only the cell directly below gets particles, and only when it is in view, the map isn't the
	/// spaceship and the cell holds something.
	/// </summary>
	public void ShowBottomParticles() {
		if(BlockField.IsInViewXY(gx,gy-1) && GameManager.GM.currentMap != MAP_ID.SPACE_SHIP) {
			Cell c = BlockField.GetCell(gx,gy-1);
			if(c.type != BLOCK_TYPE.NONE) {
				c.block.GetComponent<Block>().CreateBottomParticles();
			}
		}
	}

	/// <summary>
	/// Heavier, shorter-lived particles; the +0.5 on y cancels the -0.5 offset CreateParticle
	/// applied.
	/// </summary>
	public void CreateBottomParticles() {
		ParticleSystem[] particles = new ParticleSystem[3];
		string idParticle = "TerrainParticle";
		particles[0] = CreateParticle(idParticle, BlockLevel.GetTypeInfo(tileID).colVar1, 1);
		particles[1] = CreateParticle(idParticle, BlockLevel.GetTypeInfo(tileID).colVar2, 1);
		particles[2] = CreateParticle(idParticle, BlockLevel.GetTypeInfo(tileID).colVar3, 1);

		foreach (ParticleSystem p in particles) {
			p.gravityModifier = 4f;
			p.startLifetime = 0.3f;
			Vector3 v = p.gameObject.transform.position;
			v.y += 0.5f;
			p.gameObject.transform.position = v;
		}
	}

	public void CreateGunHitParticles(int cnt) {
		ParticleSystem[] particles = new ParticleSystem[3];
		string idParticle = "GunHitParticle";
		particles[0] = CreateParticle(idParticle, SpriteUtils.HexToColor("ff6000",0.7f), cnt);
		particles[1] = CreateParticle(idParticle, SpriteUtils.HexToColor("ffd800",0.7f), cnt);
		particles[2] = CreateParticle(idParticle, SpriteUtils.HexToColor("ff3600",0.7f), cnt);
	}

	/// <summary>
	/// Spawns at the transform offset by (+0.5, -0.5); size is a random value of at least 0.2, and
	/// the object is destroyed after 2 s.
	/// </summary>
	public ParticleSystem CreateParticle(string id, Color c, int cnt) {
		GameObject go = (GameObject) Instantiate(Resources.Load(id));
		Vector3 v = transform.position;
		v.x +=0.5f;
		v.y -=0.5f;
		go.transform.position = v;
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		ps.emissionRate= cnt*15;
		ps.startColor = c;
		ps.startSize = Mathf.Max(Random.value, 0.2f);
		Destroy(go,2f);
		return ps;
	}

	// checks if bottomcell is a block and if so, ask it to check if it should change its dec0 to top;
	public void CheckBottomTopping() {
		// gy > 0 guards the bottom row; each neighbour must exist and be terrain before its
		// TerrainBlock is asked to refresh: the one below its topping, the left and right ones
		// their tree decoration.
		if(gy>0 && BlockField.GetBlockFromCell(gx,gy-1)!=null && BlockField.GetCell(gx,gy-1).type!=BLOCK_TYPE.NONE && BlockField.GetBlockFromCell(gx,gy-1).isTerrain) {
			BlockField.GetCell(gx,gy-1).block.GetComponent<TerrainBlock>().CheckTopping();
		}
		if(BlockField.GetBlockFromCell(gx-1,gy)!=null && BlockField.GetBlockFromCell(gx-1,gy).isTerrain) {
			BlockLevel.GetCell(gx-1,gy).block.GetComponent<TerrainBlock>().CheckTreeDeco();	
		}
		if(BlockField.GetBlockFromCell(gx+1,gy)!=null && BlockField.GetBlockFromCell(gx+1,gy).isTerrain) {
			BlockLevel.GetCell(gx+1,gy).block.GetComponent<TerrainBlock>().CheckTreeDeco();
		}
	}

	public void JumpToPos() {
		// Grid to local space: gx 3 and gy 2 give (3·BLOCK_SIZE, 2·BLOCK_SIZE); z is read from the
		// world position.
		transform.localPosition = new Vector3( gx*BlockField.BLOCK_SIZE, gy*BlockField.BLOCK_SIZE, transform.position.z );
	}

	public void Bounce() {
		iTween.MoveBy(gameObject, iTween.Hash("y", .2, "time", .03f, "isLocal",true, "easetype", "easeOutQuad", "oncomplete", "BounceBack", "oncompletetarget", gameObject));
	}
	public void BounceBack() {
		iTween.MoveBy(gameObject, iTween.Hash("y", -.2f, "time", .1f, "isLocal",true, "easetype", "easeInQuad"));
	}

	public IEnumerator Scroll(int dx, int dy) 
	{
		// Stopping iTween first keeps a running bounce from fighting the slide.
		iTween.Stop(gameObject);

		float t = 0;
		Vector3 pos = transform.position;

		while( t <= 1.0) {
			// t grows by the frame's share of GetModeTime, so a slide lasts that many seconds; the
			// last frame can overshoot t = 1 slightly before JumpToPos snaps back to the grid.
			t += Time.deltaTime / GameSim.I.GetModeTime();
			transform.position = new Vector3(pos.x+(dx*t) , pos.y+(dy*t), pos.z);
			yield return null;
		}

		JumpToPos();
		CheckBottomTopping();
		
		// Guns finish their animation on every slide and bounce only when moving up; items bounce
		// after every slide.
		if(type == BLOCK_TYPE.GUN) {
			Gun g = GetComponent<Gun>();
			g.FinishAni();

			if(dy>0) {
				Bounce();
			}

		} else if(type == BLOCK_TYPE.ITEM) {
			Bounce();
		}
		
	}
}
