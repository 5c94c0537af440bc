/*
 * Draws one cloud sprite from the minimap cloud atlas and moves it in two independent ways. A
 * cloud placed at negative z becomes a fog-tinted foreground cloud that drifts against the main
 * camera's velocity every frame, and a cloud with a nonzero speed also scrolls sideways on a fixed
 * timer.
 */
using UnityEngine;
using System.Collections;

public class Cloud : MonoBehaviour {
	
	Vector2 velocity = new Vector2(0.005f, 0);
	public float speed;

	public int frame = 1;
	
	void Start () {
		Spritemap sm = GetComponent<Spritemap>();
		sm.Initialize(ATLAS_ID.MINIMAP_CLOUDS);
		sm.SetFrameNum(frame);
		
		if(transform.position.z < 0) {
			gameObject.layer = 0;
			Block.Colorize(gameObject, GameManager.GetCurrentTheme().fog * GameManager.GetCurrentTheme().fogDensity * 2.4f);
			isForeground = true;
			gameObject.ApplyGlobalTint();
		}

		if(speed != 0) StartCoroutine(Scroll());
	}
	
	public bool isForeground;

	void Update () {
		if(isForeground) {
			Vector3 newPos = transform.position + new Vector3(-Camera.main.velocity.x*velocity.x, -Camera.main.velocity.y*velocity.y, 0);
			transform.position = newPos;
		}
	}

	public void StartScrolling (float speed) { this.speed = speed; }

	public IEnumerator Scroll () {
		while(true) {
			Vector3 pos = transform.position;
			pos.x += speed;
			transform.position = pos;
			// Steps every 0.05 s, so a speed of 0.01 moves about 0.2 units per second.
			yield return new WaitForSeconds(0.05f);
		}
	}
}
