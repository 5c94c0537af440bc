/*
 * Animates the sun sprite: a body that slowly spins and eyes that blink and glance between
 * positions. Awake registers the static instance and records the starting scale; Start finds the
 * Body and Eyes children, sets up their sprite maps and launches the looping coroutines, and
 * Update keeps the object facing the same way as the main camera. Alpha may be set before Start,
 * since SetAlpha stores it and Start reapplies it.
 */
using UnityEngine;
using System.Collections;

public class Sun : MonoBehaviour {

	public static Sun I;

	GameObject body;
	GameObject eyes;
	Spritemap bodySM;
	Spritemap eyesSM;
	int ANI_BLINK;

	public EYEPOS currentEyeDir;
	public EYEPOS mainEyeDir = EYEPOS.RIGHT;
	/// <summary>
	/// Values pair each direction with a neighbour one apart (LEFT 1 and RIGHT 2, LEFT_DOWN 3 and
	/// RIGHT_DOWN 4, CENTER 10 and CENTER_DOWN 11), which Watch relies on when it adds dir.
	/// </summary>
	public enum EYEPOS {
		LEFT = 1,
		CENTER = 10,
		RIGHT = 2,
		LEFT_DOWN = 3,
		CENTER_DOWN = 11,
		RIGHT_DOWN = 4
	}
	float EYE_Y = 0.5f;
	float EYE_MAX_X = 0.55f;
	float EYE_MAX_Y = -0.1f;
	public float eyeposZ = -0.03f;
	float startScale;

	public int dir = 1;
	
	
	// Use this for initialization
	void Awake () {
		I = this;
		eyeposZ = -0.03f;
		startScale = transform.localScale.x;
	}

	void Start () {
		body = transform.FindChild("Body").gameObject;
		bodySM = body.GetComponent<Spritemap>();
		bodySM.Initialize(ATLAS_ID.SUN);
		bodySM.SetFrameNum(1);

		eyes = transform.FindChild("Eyes").gameObject;
		Vector3 pos = eyes.transform.localPosition;
		pos.z = eyeposZ;
		eyes.transform.localPosition = pos;
		eyesSM = eyes.GetComponent<Spritemap>();
		eyesSM.Initialize(ATLAS_ID.SUN_EYES);
		eyesSM.SetFrameNum(1);
		ANI_BLINK = eyesSM.AddAnim(new int[]{1,2,1,2,1}, 0.1f, false);

		SetAlpha(alpha);
		if(GameManager.I.platform != PLATFORM.PS_VITA) {
			StartCoroutine("Rot");
		}
		StartCoroutine("Blink");
		StartCoroutine("Watch");
		LookAt(mainEyeDir);
	}

	IEnumerator Watch() {
		while (true) {
			// Integer Random.Range, so waits are 5 to 9 whole seconds.
			yield return new WaitForSeconds(Random.Range(5,10));
			dir *= -1;
			// From RIGHT (2) with dir flipped to -1 this parses "1", LEFT; the next flip to +1
			// returns to 2, RIGHT.
			LookAt((EYEPOS)System.Enum.Parse(typeof(EYEPOS), ((int)currentEyeDir + dir)+""));
			yield return new WaitForSeconds(Random.Range(5,10));
			dir *= -1;
			LookAt((EYEPOS)System.Enum.Parse(typeof(EYEPOS), ((int)currentEyeDir + dir)+""));
			yield return new WaitForSeconds(Random.Range(5,10));
		}
	}

	IEnumerator Rot () {
		while(true) {
			// About 3 degrees per second.
			body.transform.Rotate(new Vector3(0, 0, -.15f));
			yield return new WaitForSeconds(0.05f);
		}
	}

	public void ToggleDir () {
		dir *= -1;
	}
	
	float alpha = 1;
	public void SetAlpha (float a) {
		alpha = a;
		if (body != null) {
			body.renderer.material.SetColor ("_Color", new Color (1, 1, 1, a));			// need to set this here because of hide
			eyes.renderer.enabled = a >= 1;													// ..and here
		}
	}
	public void Scale (float s) {
		transform.localScale = new Vector3(startScale*s, startScale*s, 1);
	}

	public void LookAt (EYEPOS pos) {
		currentEyeDir = pos;
		
		float x = 0;
		float y = 0;
		switch (pos) {
			case EYEPOS.CENTER:
				x = 0; y = EYE_Y;
				break;
			case EYEPOS.LEFT:
				x = -EYE_MAX_X; y = EYE_Y;
				break;
			case EYEPOS.RIGHT:
				x = EYE_MAX_X; y = EYE_Y;
				break;

			case EYEPOS.CENTER_DOWN:
				x = 0; y = EYE_MAX_Y;
				break;
			case EYEPOS.LEFT_DOWN:
				x = -EYE_MAX_X; y = EYE_MAX_Y;
				break;
			case EYEPOS.RIGHT_DOWN:
				x = EYE_MAX_X; y = EYE_MAX_Y;
				break;
		}
		
		// Only LEFT directions force dir to -1; RIGHT and CENTER leave it unchanged.
		if(pos.ToString().IndexOf("LEFT") != -1) { dir = -1; }
		iTween.MoveTo(eyes.gameObject, iTween.Hash("x", x, "y", y, "time", 1f, "isLocal", true, "easetype", "easeInOutQuad"));
	}
	
	public IEnumerator Blink () {
		while(true) {
			eyesSM.Play(ANI_BLINK, true);
			// Integer range, so blinks come every 3 to 5 seconds.
			yield return new WaitForSeconds(Random.Range(3,6));
		}
	}

	void Update () {
		// Billboards the sun: its forward and up vectors match the main camera's rotation.
		transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
	}
}
