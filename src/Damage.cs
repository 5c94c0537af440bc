/*
 * Shows remaining hit points as a frame of the damage atlas, spreading total points over up to MAX
 * frames.
 */
using UnityEngine;

public class Damage : MonoBehaviour {
	
	public int total;
	Spritemap spritemap;
	
	// Use this for initialization
	void Awake () {
		spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.DAMAGE);
	}
	
	void Start () {	}

	public static int MAX = 8;
	public void Set (int hp) {
		// Integer division: total 3 gives 8/3 = 2, so hp 3 shows frame 6.
		int scale = (int)Mathf.Round(MAX/total/1);
		int frame = hp*scale;
		spritemap.SetFrameNum(frame);
	}
}
