/*
 * Spawns and animates decorative birds that either perch on the block grid or fly in a swarm. The
 * static factories instantiate the Bird prefab and set its fields before Unity calls Start, which
 * reads isFlyMode and isWorldmap to choose one of two setups. Perched birds chain random frame
 * sequences through a spritemap callback driven by mode, and register in GunUtils.I.animals so
 * that Scare, ScareLittle and ShooAway can reach them. Flying birds loop a flap animation and run
 * the Fly or FlyWorldmap coroutine with no end condition.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Bird : MonoBehaviour {
	/// <summary>
	/// The spritemap callback set up in Start reads the current mode to choose the next animation.
	/// </summary>
	public enum MODE {
		SIT = 1,
		WATCH = 2,
		PICK = 3,
		SCARE = 5,
		LIFTOFF = 7,
		FLY = 1,
	};

	public int dir;
	public int xOffset = 0;
	public int yOffset = 0;
	public MODE mode = MODE.SIT;

	public bool isFlyMode;
	public bool isWorldmap;
	public Vector3 velocity;
	public float distance;
	private float speed = 0.05f;

	private Vector3 lastPos;
	private Vector3 startPos;

	private Spritemap spritemap;
	private int ANI_WATCH;
	private int ANI_SIT;
	private int ANI_PICK;
	private int ANI_SCARE;
	private int ANI_LIFTOFF;
	private int ANI_FLY;
	private int w = 8;

	/// <summary>
	/// Places a perched bird at grid cell (gx, gy) scaled by BLOCK_SIZE on the foreground layer.
	/// Start reads dir and the offsets, so they are set here before the first frame.
	/// </summary>
	public static void Create(int gx, int gy, int dir = -1, int xOffset = 0, int yOffset = 0
	) {
		GameObject bird = (GameObject)Instantiate(Resources.Load(GunUtils.PATH + "Bird"));
		bird.transform.parent = BlockField.I.gameObject.transform;
		bird.transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, BlockField.GetLayer(LAYER.FOREGROUND));
		bird.GetComponent<Bird>().dir = dir;
		bird.GetComponent<Bird>().xOffset = xOffset;
		bird.GetComponent<Bird>().yOffset = yOffset;
	}

	public static void CreateSwarm(Vector3 startpos, GameObject parent, int dir = 1, int cnt = 5, float scale = 1) {
		if (GameManager.I.platform == PLATFORM.PS_VITA) {
			// On PS Vita the count is divided by three with integer division and kept at one or
			// more: cnt 5 gives 1, and cnt 10 gives 3.
			cnt = (int)Math.Max(Mathf.Round(cnt / 3), 1);
		}
		for (int i = 0; i < cnt; i++) {
			GameObject bird = (GameObject)Instantiate(Resources.Load(GunUtils.PATH + "Bird"));
			bird.transform.parent = parent.transform;
			bird.transform.localScale = new Vector3(3,3,1) * scale;
			// Each bird starts at a random point within 7 units of startpos, which spreads out the
			// swarm.
			bird.transform.localPosition = startpos + UnityEngine.Random.insideUnitSphere*7;
			bird.GetComponent<Bird>().dir = dir;
			bird.GetComponent<Bird>().isFlyMode = true;

		}
	}

	public static void CreateWorldmapSwarm(Vector3 startpos, GameObject parent, int dir = 1, int cnt = 5) {
		for (int i = 0; i < cnt; i++) {
			GameObject bird = (GameObject)Instantiate(Resources.Load(GunUtils.PATH + "Bird"));
			bird.transform.parent = parent.transform;
			bird.transform.localScale = new Vector3(0.03f,0.03f,1);

			bird.transform.localPosition = startpos + UnityEngine.Random.insideUnitSphere * 0.07f;
			bird.GetComponent<Bird>().dir = dir;
			bird.GetComponent<Bird>().isFlyMode = true;
			bird.GetComponent<Bird>().isWorldmap = true;
		}
	}

	/// <summary>
	/// Lifts the bird off if ShooAway's radius test passes. Otherwise a bird within 10 units only
	/// plays the scare flap. Birds already lifting off ignore the call.
	/// </summary>
	public void Scare(UnityEngine.Vector2 source) {
		if (mode != MODE.LIFTOFF) {
			if (!ShooAway(source)) {
				UnityEngine.Vector3 pos = transform.position;
				if (UnityEngine.Vector2.Distance(source, new UnityEngine.Vector2(pos.x, pos.y)) <= 10) {
					StartScareAni();
				}
			}
		}
	}

	public void ScareLittle(UnityEngine.Vector2 source) {
		if (mode != MODE.LIFTOFF) {
			UnityEngine.Vector3 pos = transform.position;
			// Only birds within 1 unit react, with a flap sequence of at least 14 frames and no
			// lift-off.
			if (UnityEngine.Vector2.Distance(source, new UnityEngine.Vector2(pos.x, pos.y)) <= 1) {
				StartScareAni(14);
			}
		}
	}

	public void StartScareAni(int min = 4) {
		mode = MODE.SCARE;
		int n = Random.Range(min, min + 6);
		int offset = 5;

		int[] seq = new int[n];
		// Fills frames in pairs of 5 and 6. When n is odd the loop leaves the last slot empty, so
		// the next line ends the sequence on 6. For n = 5 the result is 5,6,5,6,6.
		for (int i = 0; i < n-1; i += 2) {
			seq[i] = offset;
			seq[i+1] = offset + 1;
		}
		seq[n - 1] = offset + 1;

		// A new non-looping animation is registered on every call, so the Start callback fires
		// when it ends and sends the bird back to sitting.
		ANI_SCARE = spritemap.AddAnim(seq, 0.1f, false);
		spritemap.Stop();
		spritemap.Play(ANI_SCARE, true);
	}

	public bool ShooAway(UnityEngine.Vector3 source) {
		UnityEngine.Vector3 pos = transform.position;
		// source.z is the radius and x, y are the position. Inside that radius the bird starts
		// lifting off and the method returns true.
		if (mode != MODE.LIFTOFF && UnityEngine.Vector2.Distance(new UnityEngine.Vector2(source.x, source.y), new UnityEngine.Vector2(pos.x, pos.y)) <= source.z) {
			StartLiftOffAni();
			return true;
		}
		return false;
	}

	public void StartLiftOffAni() {
		mode = MODE.LIFTOFF;
		spritemap.Stop();
		spritemap.Play(ANI_LIFTOFF, true);
		SoundManager.I.PlaySound(SOUND_ID.BirdFlyAway, SOUND_ID.BirdFlyAway_vol);
		// Moves 25 units up and 9 to 13 units toward dir over 3 to 4 seconds, then iTween calls
		// Remove on this object.
		iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(dir * Random.Range(9, 14), 25, 0), "time", UnityEngine.Random.value + 3f, "easetype", "linear", "oncomplete", "Remove", "oncompletetarget", gameObject));
	}

	public void Remove() {
		// After this, scares sent through the animals list no longer reach the bird. The object is
		// destroyed one second later.
		GunUtils.I.animals.Remove(gameObject);
		Destroy(gameObject, 1f);
	}

	public void PlayAniSit() {
		mode = MODE.SIT;
		// Builds a sit sequence of 10 to 19 frames, mostly frame 1. Each slot has a 20% chance of
		// starting a pair: frame 1 followed by frame 1 + w (9).
		int n = UnityEngine.Random.Range(10, 20);
		int offset = 1;

		int[] seq = new int[n];
		for (int i = 0; i < n; i++) {
			if (i < n - 1 && UnityEngine.Random.value > 0.8f) {
				seq[i] = offset;
				seq[i + 1] = offset + w;
				i++;
			}
			else {
				seq[i] = offset;
			}
		}

		ANI_SIT = spritemap.AddAnim(seq, 0.15f, false);
		spritemap.Stop();
		spritemap.Play(ANI_SIT, true);
	}

	public void PlayAniPick() {
		mode = MODE.PICK;
		int n = UnityEngine.Random.Range(6, 14);
		int offset = 3;

		int[] seq = new int[n];
		// Same pattern as the scare sequence, with frames 3 and 4 and n from 6 to 13, ending on 4.
		for (int i = 0; i < n-1; i += 2) {
			seq[i] = offset;
			seq[i+1] = offset + 1;
		}
		seq[n - 1] = offset + 1;

		ANI_PICK = spritemap.AddAnim(seq, 0.1f, false);
		spritemap.Stop();
		spritemap.Play(ANI_PICK, true);
	}

	public Atlas GetAtlas(ATLAS_ID atlasID) {
		Atlas atlas = Atlas.GetAtlas(atlasID); 
		// A bird facing right (dir 1) reads its frames from an atlas whose start is shifted 128
		// along x.
		if (dir == 1) {
			atlas.startX += 128;
		}
		return atlas;
	}

	private void Awake() {
		spritemap = GetComponent<Spritemap>();
	}

	private void Start() {
		lastPos = transform.position;
		if (isFlyMode) {
			spritemap.Initialize(GetAtlas(ATLAS_ID.BIRD_FLY));
			gameObject.layer = GameManager.layerEnvironment3D;

			// Builds a 50-frame flap loop with a random cut between 25 and 29. Before the cut,
			// each slot has an even chance of starting a 1,3,2 triple and otherwise holds frame 2.
			// After the cut every frame is 2. The i < n - 2 test keeps each triple inside the
			// array.
			int n = 50;
			int offset = 25;
			offset = Random.Range(offset, offset + 5);
			int startindex = 1;
			int[] seq = new int[n];
			for (int i = 0; i < n; i++) {
				if (i > offset) {
					seq[i] = startindex+1; 
				}
				else if (UnityEngine.Random.value > 0.5f && i < n - 2) {
					seq[i] = startindex;
					seq[i + 1] = startindex + 2;
					seq[i + 2] = startindex + 1;
					i += 2;
				}
				else {
					seq[i] = startindex +1;
				}
			}

			ANI_FLY = spritemap.AddAnim(seq, 0.2f, true);
			spritemap.Play(ANI_FLY, true);

			if (isWorldmap) {
				speed = 0.005f;
				StartCoroutine("FlyWorldmap");
			}
			else {
				StartCoroutine("Fly");
			}
		}
		else {
			Vector3 v = transform.localPosition;
			// Shifts the perch by (offset - 1) / 16 of a unit on each axis. An offset of 3 moves
			// it 0.125, and an offset of 1 leaves it in place.
			v.y += yOffset * 0.0625f - 0.0625f;
			v.x += xOffset * 0.0625f - 0.0625f;
			transform.localPosition = v;
	
			spritemap.Initialize(GetAtlas(ATLAS_ID.BIRD));
			spritemap.keepCallback = true;
			// Runs when a non-looping animation ends. Watch, scare and pick all return to sitting.
			// From sitting, the bird goes to watch 30% of the time, to pick 35% and sits again
			// 35%. LIFTOFF has no case, so its looping animation keeps running until Remove.
			spritemap.callback = delegate() {
				switch (mode) {
					case MODE.WATCH:
						PlayAniSit();
						break;
					case MODE.SIT:
						if (Random.value > 0.7f) {
							mode = MODE.WATCH;
							spritemap.Play(ANI_WATCH, true);
						}
						else if (Random.value > 0.5f) {
							PlayAniPick();
						}
						else {
							PlayAniSit();
						}
						break;
					case MODE.SCARE:
						PlayAniSit();
						break;
					case MODE.PICK:
						PlayAniSit();
						break;
				}
			};
	
			int startindex = 2;
			// Watch and lift-off are built only once here. Sit, pick and scare get a fresh random
			// sequence each time they play.
			ANI_WATCH = spritemap.AddAnim(new int[] {
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex + w,
				startindex,
				startindex + w,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex,
				startindex
			}, 0.15f, false);

			startindex = 7;
			ANI_LIFTOFF = spritemap.AddAnim(new int[] {
				startindex,
				startindex + 1,
				startindex,
				startindex + 1,
			}, 0.08f, true);

			// The first sit starts the callback chain.
			PlayAniSit();
			GunUtils.I.animals.Add(gameObject);

			gameObject.ApplyGlobalTint();
		}
		// Recorded after the perch shift, so Fly wraps back to the adjusted position.
		startPos = transform.position;
	}

	System.Collections.IEnumerator Fly() {
		while (true) {
			// Moves by speed along local right each step, and jumps back to startPos once it is
			// more than 500 units to its right.
			transform.Translate(Vector3.right * speed);
			if (transform.position.x > 500 + startPos.x) {
				transform.position = startPos;
			}
			yield return new WaitForSeconds(0.01f);
		}
	}

	System.Collections.IEnumerator FlyWorldmap() {
		while (true) {
			// Positive when the bird is closer to the camera than camDist - 1.5, negative when it
			// is farther.
			distance = -1 * Vector3.Distance(transform.position, Camera.main.transform.position) + Worldmap.I.camDist - 1.5f;

			Vector3 v = transform.localScale;
			// The x scale follows the clamped distance, so the sprite shrinks and mirrors as it
			// crosses that point. A distance of 0.5 gives 0.015, and beyond 1 either way the scale
			// stays at ±0.03.
			v.x = Mathf.Clamp(distance * 0.03f, -0.03f, 0.03f);
			transform.localScale = v;
			// Orbits the origin about the y axis by 0.1 degrees per step, then turns to match the
			// camera's facing.
			transform.RotateAround(Vector3.zero, Vector3.up, -0.1f);
			transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
				Camera.main.transform.rotation * Vector3.up);

			yield return new WaitForSeconds(0.01f);
		}
	}
}
