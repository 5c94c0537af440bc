using UnityEngine;
using System.Collections.Generic;

// A flying drone character (beside Gun and Block), also the drones of the board computer's mobile unit.
public class Drone : MonoBehaviour {

	public Gun g;
	// Unit steps flown one after the other; (0, 0) is a pause.
	public List<Vector2> flyQueue = new List<Vector2>();
	public System.Action onFlyFinishCallback;

	public int GetGX() {
		return 0;
	}

	public int GetGY() {
		return 0;
	}

	public void Activate() {
	}

	// Runs as part of the board computer, without a Gun.
	public void InitBCMode() {
	}

	public void AniFly() {
	}

	public void TryMoving(bool enemies) {
	}

	public void FlyBySteps(int dx, int dy, bool flag) {
	}

	public void StartFlyQeue(float delay) {
	}

	public void Explode() {
	}

	public void EatChips() {
	}

	public void StopEatingChips() {
	}

	public void StartDamageAni() {
	}

	public void StopDamageAni() {
	}

	public void StartInDangerAni() {
	}

	public void StopInDangerAni() {
	}

	public void StartDriveParticle() {
	}

	public void StopDriveParticle() {
	}
}
