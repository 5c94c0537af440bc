/*
 * Spawns a decoration sprite from the GunDeco prefab as a child just in front of a body; Awake
 * caches its Spritemap, and Init then sets its atlas and frame.
 */
using UnityEngine;

public class GunDeco : MonoBehaviour {
	public Spritemap s;

	public static GunDeco Create(GameObject body) {
		GameObject go = GameObject.Instantiate(Resources.Load("GunDeco")) as GameObject;
		go.transform.parent = body.transform;
		go.transform.localPosition = new Vector3(0, 0, -0.0002f);

		return go.GetComponent<GunDeco>();
	}
	
	void Awake() {
		s = GetComponent<Spritemap>();
	}

	void Start () {

	}

	public void Init(Atlas a, int frame) {
		s.Initialize(a);
		s.SetFrameNum(frame);
	}
}
