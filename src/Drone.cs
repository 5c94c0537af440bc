using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A flying drone character (beside Gun and Block on "Chars/Drone"; its sprite is Main/Body).
/// The drones Drone1..3 of the board computer's mobile unit carry it without Gun and Block, with
/// the sprite on their own object (InitBCMode). A drone never falls and never fires; it flies
/// the unit steps of flyQueue one after the other.
/// </summary>
public class Drone : MonoBehaviour {

	public Block b;
	public Gun g;
	// Unit steps flown one after the other; (0, 0) is a pause.
	public List<Vector2> flyQueue = new List<Vector2>();
	// Called when the queue started by StartFlyQueue is flown; read at the end, so it may be set
	// after the start.
	public System.Action onFlyFinishCallback;

	public static float FLY_TIME = 0.3f;

	GameObject main;
	Spritemap body;
	ParticleSystem driveParticle;
	Shake dangerShake;

	int ANI_FLY, ANI_EAT;

	public int GetGX() {
		return (b != null) ? b.GetGX() : Mathf.RoundToInt(transform.position.x / BlockField.BLOCK_SIZE);
	}

	public int GetGY() {
		return (b != null) ? b.GetGY() : Mathf.RoundToInt(transform.position.y / BlockField.BLOCK_SIZE);
	}

	void Awake() {
		b = GetComponent<Block>();
		g = GetComponent<Gun>();
		if (g != null) {
			g.isEnemy = false;
			g.isFlying = true;
			g.canFire = false;
			g.isSelectable = false;
			g.angleID = 0;
			g.action = CHAR_ACTION.OFF;
		}

		Transform m = transform.FindChild("Main");
		main = (m != null) ? m.gameObject : gameObject;
		Transform bodyT = main.transform.FindChild("Body");
		body = ((bodyT != null) ? bodyT.gameObject : main).GetComponent<Spritemap>();
		driveParticle = GetComponentInChildren<ParticleSystem>();

		ANI_FLY = body.AddAnim(new int[]{2,3}, 0.15f, true);
		ANI_EAT = body.AddAnim(new int[]{2,3,3,2}, 0.08f, true);
	}

	void Start() {
		Init();
	}

	void Init() {
		body.Initialize(ATLAS_ID.BOARDCOMPUTER_MOBILE);
		body.Play(ANI_FLY, true);
	}

	// Runs as part of the board computer, without a Gun.
	public void InitBCMode() {
		Init();
		StartDriveParticle();
	}

	/// <summary>
	/// Called by Gun.Activate: the drone starts flying its queue, if it has one.
	/// </summary>
	public void Activate() {
		g.active = true;
		StartDriveParticle();
		if (flyQueue.Count > 0) {
			StartFlyQueue(0f);
		}
	}

	/// <summary>
	/// The gun has already jumped to its new cell; the drone is put back one step and slides there.
	/// </summary>
	public void AniFly() {
		iTween.Stop(gameObject);
		Vector3 step = new Vector3(g.dir, g.dirY, 0) * BlockField.BLOCK_SIZE;
		transform.position -= step;
		iTween.MoveBy(gameObject, iTween.Hash("amount", step, "time", FLY_TIME, "easetype", "linear"));
	}

	/// <summary>
	/// In its own turn (enemies or not) an active drone flies one cell in its direction, if the
	/// cell is free; a drone that is flying its queue is left to it.
	/// </summary>
	public void TryMoving(bool enemies) {
		if (g.isEnemy == enemies && g.active && !g.inPrison && flyQueue.Count == 0 && g.dir != 0) {
			int gx = GetGX() + g.dir;
			if (BlockField.IsPassable(gx, GetGY()) && GunUtils.I.PickGunAt(gx, GetGY()) == null) {
				if (g.dir == 1) {
					g.FlyRight();
				} else {
					g.FlyLeft();
				}
				g.stuckCnt = 0;
			} else {
				g.stuckCnt++;
			}
		}
	}

	/// <summary>
	/// Adds |dx| horizontal and |dy| vertical unit steps to the queue, the horizontal ones first
	/// when xFirst is set.
	/// </summary>
	public void FlyBySteps(int dx, int dy, bool xFirst) {
		if (xFirst) {
			AddSteps(dx, 0);
			AddSteps(0, dy);
		} else {
			AddSteps(0, dy);
			AddSteps(dx, 0);
		}
	}

	void AddSteps(int dx, int dy) {
		for (int i = 0; i < Mathf.Abs(dx) + Mathf.Abs(dy); i++) {
			flyQueue.Add(new Vector2(System.Math.Sign(dx), System.Math.Sign(dy)));
		}
	}

	public void StartFlyQueue(float delay) {
		StopCoroutine("FlyQueue");
		StartCoroutine("FlyQueue", delay);
	}

	IEnumerator FlyQueue(float delay) {
		yield return new WaitForSeconds(delay);
		while (flyQueue.Count > 0) {
			Vector2 step = flyQueue[0];
			flyQueue.RemoveAt(0);
			if (step != Vector2.zero) {
				if (g != null) {
					g.FlyToDir(step);
				} else {
					transform.localPosition += new Vector3(step.x, step.y, 0) * BlockField.BLOCK_SIZE;
				}
			}
			yield return new WaitForSeconds(FLY_TIME);
		}
		if (onFlyFinishCallback != null) {
			onFlyFinishCallback();
		}
	}

	/// <summary>
	/// Self destruction: the drone blows up and leaves the field.
	/// </summary>
	public void Explode() {
		Explosion.Create(gameObject);
		Smoke.Create(gameObject, 3, 1f);
		SoundManager.SM.PlaySound(SOUND_ID.Explosion, SOUND_ID.Explosion_vol);
		g.Remove();
	}

	public void EatChips() {
		body.Play(ANI_EAT, true);
	}

	public void StopEatingChips() {
		body.Play(ANI_FLY, true);
	}

	// Sent by Gun.Hit when the drone's hp is gone.
	public void SetDamageAni() {
		StartDamageAni();
	}

	public void StartDamageAni() {
		StopCoroutine("DamageAni");
		StartCoroutine("DamageAni");
	}

	public void StopDamageAni() {
		StopCoroutine("DamageAni");
	}

	IEnumerator DamageAni() {
		while (true) {
			Smoke.Create(gameObject, 1, 0.5f);
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void StartInDangerAni() {
		StopInDangerAni();
		dangerShake = Shake.Create(main, 0.03f, 0f, SHAKE_TYPE.TWO_D);
	}

	public void StopInDangerAni() {
		if (dangerShake != null) {
			dangerShake.Stop();
			dangerShake = null;
		}
	}

	public void StartDriveParticle() {
		if (driveParticle != null) {
			driveParticle.Play();
		}
	}

	public void StopDriveParticle() {
		if (driveParticle != null) {
			driveParticle.Stop();
		}
	}
}
