/*
 * Spawns a wide-minimap island sprite under the level object and fades it from transparent to
 * opaque. Create loads the prefab and stores the frame, Start applies that frame, hides the mesh
 * and calls FadeIn, and the FadeInUpdate coroutine raises alpha until it reaches 1, then sets
 * hasFadeFinished and calls OnFadeInCallback.
 */
using UnityEngine;
using System;
using System.Collections;

public class BackgroundIsland : MonoBehaviour {

	public Action OnFadeInCallback;
	public int frame;
	public bool hasFadeFinished;
	private float a = 0;

	public static BackgroundIsland Create(int frame) {
		GameObject go = (GameObject) Instantiate(Resources.Load("BackgroundIsland"));
		go.transform.parent = BlockLevel.I.gameObject.transform;

		BackgroundIsland cp = go.GetComponent<BackgroundIsland>();
		cp.frame = frame;

		return cp;
	}

	public void FadeIn() {
		hasFadeFinished = false;
		StartCoroutine("FadeInUpdate");
	}

	void Awake() {
		
	}
	
	void Start () {
		Spritemap spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.MINIMAP_WIDE);
		spritemap.SetFrameNum(frame);

		Block.Colorize(gameObject,new Color(1f,1f,1f,0f));
		FadeIn();
	}

	private IEnumerator FadeInUpdate() {
		while(a<1) {
			// At 0.003 per wait of at least 0.01 s, alpha needs 334 steps to pass 1, so the fade
			// lasts at least about 3.3 s.
			a += 0.003f;
			Block.Colorize(gameObject,new Color(1f,1f,1f,a));
			yield return new WaitForSeconds(0.01f);
		}
		hasFadeFinished = true;
		if(OnFadeInCallback != null){
			OnFadeInCallback();
			// Cleared after the call, so one assigned callback runs at most once.
			OnFadeInCallback = null;
		}
		StopCoroutine("FadeInUpdate");
	}
}
