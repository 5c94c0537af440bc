using UnityEngine;

/// <summary>
/// The target marker where the selected trajectory hits (scene object "Aim" with a Spritemap;
/// Trajectory places it): one look for a block, one for a friend and one for an enemy.
/// </summary>
public class Aim : MonoBehaviour {

	public static Aim I;

	Spritemap spritemap;
	int ANI_BLOCK, ANI_GUN, ANI_ENEMY;

	void Awake() {
		I = this;
		spritemap = GetComponent<Spritemap>();
		spritemap.atlasName = "AIM";
		ANI_BLOCK = spritemap.AddAnim(new int[]{1,2}, 0.2f, true);
		ANI_GUN = spritemap.AddAnim(new int[]{3,4}, 0.2f, true);
		ANI_ENEMY = spritemap.AddAnim(new int[]{5,6}, 0.2f, true);
		Hide();
	}

	public void PlayGun(bool isEnemy) {
		renderer.enabled = true;
		spritemap.Play(isEnemy ? ANI_ENEMY : ANI_GUN);
	}

	public void PlayBlock() {
		renderer.enabled = true;
		spritemap.Play(ANI_BLOCK);
	}

	public void Hide() {
		renderer.enabled = false;
		spritemap.Stop();
	}
}
