using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour {
	public static List<Bullet> bullets;
	public static Vector3 G = new Vector3(0, -55, 0);

	public Gun owner;
	public int power = 1;
	public Vector3 pos = new Vector3(10, 10, -0.001f);
	public Vector3 vel = new Vector3(0, 0, 0);

	private Vector3 pivot = new Vector3(-0.25f, 0.25f, 0);
	private Spritemap spritemap;
	private ParticleSystem ps;

	private bool active = true;

	void Awake(){
		spritemap = GetComponent<Spritemap>();
		ps = GetComponentInChildren<ParticleSystem>();
	}

	// Use this for initialization
	void Start () {
		// The start is offset by two velocity steps so the bullet appears ahead of its spawn
		// point.
		transform.position = pos + vel * 2 * Time.fixedDeltaTime;
		spritemap.Initialize(ATLAS_ID.BULLETS);
		spritemap.SetFrameNum(1);
	}
	/*Disables most elements but waits until particles are gone to remove "bullet" object from the scene*/
	void Deactivate() {
		active = false;
		GetComponent<Renderer>().enabled = false;	// = Deactivate graphics
		ps.Stop();			// = Stop particle animation
		bullets.Remove(this);	// = Remove this bullet from a list of flying bullets
	}

	void Remove() {
		Destroy(gameObject);	// = Remove object from Unity scene
	}

	private void CheckCollision() {
		// Leaving the view stops the bullet as well.
		if (BlockField.IsInViewPos(pos) && active) {
			/* Search for nearby blocks or hitable game objects, calculate the distance from this point to their centre 
			 * and if a block is the closest one (not including no block spaces) return it (bullet collides with the block
			 */
			Block block = CheckCollisionFromPos(pos, owner);
			if (block != null) {
				if (!block.Hit(power, owner))	// = BLock.Hit returns true if is the bullet can continue flying after hitting the block
					power = 0;
				if (power <= 0)
					Deactivate();	// = Stops the bullet
			}
		}
		else
			Deactivate();			// = Stops the bullet
	}

	/// <summary>
	/// Returns the nearest hittable thing among the four grid cells around pos, but only within 1.8
	/// units of the cell centre. Guns win over items, and items over plain blocks, within the same
	/// cell. The owner's own gun is never hit.
	/// </summary>
	public static Block CheckCollisionFromPos(Vector3 pos, Gun owner) {
		Block result = null;

		if (BlockField.IsInViewPos(pos)) {
			//Lists 4 blocks near the bullet.
			int[,] checkpos = new int[,] {
				{Mathf.FloorToInt(pos.x) - 1, Mathf.FloorToInt(pos.y)},
				{Mathf.CeilToInt(pos.x) - 1, Mathf.FloorToInt(pos.y)},
				{Mathf.FloorToInt(pos.x) - 1, Mathf.CeilToInt(pos.y)},
				{Mathf.CeilToInt(pos.x) - 1, Mathf.CeilToInt(pos.y)}
			};

			Block b, hitblock = null;
			Gun gun;
			Vector3 cellCentre;
			float distance = 0;
			// The starting value of 10 is only a sentinel; the 1.8 limit below is what decides a
			// hit.
			float closest = 10;
			for (int i = 0, cnt = 4; i < cnt; i++) {
				if (BlockField.IsInViewXY(checkpos[i, 0], checkpos[i, 1]) && checkpos[i, 1] <= BlockField.GetGridHeight()) {
					b = null;
					//Takes every checked point and picks guns and items which are "hitable" or just blocks where the bullet bops into
					gun = GunUtils.I.PickGunAt(checkpos[i, 0], checkpos[i, 1]);
					if (gun != null && gun != owner && gun.active && gun.isHitable) {
						b = gun.gameObject.GetComponent<Block>();
					} else if (Item.PickItemAt(checkpos[i, 0], checkpos[i, 1]) != null){
						b = Item.PickItemAt(checkpos[i, 0], checkpos[i, 1]).GetComponent<Block>();
					}
					else if (BlockField.GetCell(checkpos[i, 0], checkpos[i, 1]).type != BLOCK_TYPE.NONE) {
						b = BlockField.GetCell(checkpos[i, 0], checkpos[i, 1]).block.GetComponent<Block>();
					}
					//Calculates distances between bullet and collided item/block/gun
					if (b != null) {
						cellCentre = new Vector3(checkpos[i, 0] + 0.5f, checkpos[i, 1] - 0.5f, 0);
						distance = Vector3.Distance(cellCentre, pos);
						if (distance < closest) {
							closest = distance;
							hitblock = b;
						}
					}
				}
			}
			if (hitblock != null && closest < 1.8) {
				result = hitblock;
			}
		}
		return result;
	}

	// Runs at the fixed physics rate, so the arc follows elapsed game time and matches the drawn
	// trajectory, whatever the frame rate.
	void FixedUpdate () {
		if (active) {
			vel += G * Time.fixedDeltaTime;							//Change the velocity vector a tiny bit, so the bullet could fly in a curve
			pos += vel * Time.fixedDeltaTime;						//Set new bullet's coords which differ from the prev a tiny bit
			gameObject.transform.position = pos + pivot;		//Move it in game
			CheckCollision();								//See if it has hit something
		}
		else {
			// The object stays alive after deactivation so the trail particles can finish fading.
			if (ps.particleCount == 0) {						//Remove the bullet object when all particles are down
				Remove();
			}
		}
	}
}
