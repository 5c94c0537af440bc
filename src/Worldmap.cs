using UnityEngine;
using System.Collections;

/// <summary>
/// The world map of WorldmapScene: a globe with one point per map (children named after the map
/// infos). The marker sits on the selected map's point; the arrows move it to the neighbours the
/// map infos name, Action enters the map. The selection starts on the save's last map.
/// </summary>
public class Worldmap : MonoBehaviour {

	public static Worldmap I;
	public static bool showIntroFly;

	private static float INTRO_DIST = 30f;
	private static float INTRO_TIME = 4f;

	public float camDist = 6f;
	public GameObject marker;
	public Vector3 swarmPos = new Vector3(0f, 1f, -2.1f);

	private MAP_ID selected;
	private bool entering;

	/// <summary>
	/// The state stays WORLDMAP_INIT through the intro flight (the item bars' Start hides them
	/// then); without one the map is set up here already.
	/// </summary>
	void Awake() {
		I = this;
		GameManager.GM.state = GAME_STATE.WORLDMAP_INIT;
		Camera.main.transform.position = new Vector3(0f, 0f, -camDist);
		selected = SaveGame.SG.GetSaveGame().lastMap;
		MoveMarker();
		if (!showIntroFly) {
			GameManager.GM.state = GAME_STATE.MAP;
		}
	}

	void Start() {
		SoundManager.SM.PlayMusic(MUSIC_ID.Worldmap);
		Bird.CreateWorldmapSwarm(swarmPos, gameObject);
		if (showIntroFly) {
			showIntroFly = false;
			StartCoroutine(IntroFly());
		}
	}

	/// <summary>
	/// The camera comes in from far away and slows down towards its place.
	/// </summary>
	IEnumerator IntroFly() {
		Transform cam = Camera.main.transform;
		Vector3 end = cam.position;
		Vector3 start = end + new Vector3(0f, 0f, -INTRO_DIST);
		for (float t = 0f; t < 1f; t += Time.deltaTime / INTRO_TIME) {
			cam.position = Vector3.Lerp(start, end, 1f - (1f - t) * (1f - t));
			yield return null;
		}
		cam.position = end;
		GameManager.GM.state = GAME_STATE.MAP;
	}

	void MoveMarker() {
		marker.transform.parent = transform.FindChild(MapInfo.maps[(int)selected].name);
		marker.transform.localPosition = Vector3.zero;
	}

	// dir is "left", "right", "top" or "bottom".
	public static void gotoNextMap(string dir) {
		if (I.entering) {
			return;
		}
		MapInfo info = MapInfo.maps[(int)I.selected];
		MAP_ID? next = null;
		switch (dir) {
			case "left":	next = info.left;	break;
			case "right":	next = info.right;	break;
			case "top":		next = info.top;	break;
			case "bottom":	next = info.bottom;	break;
		}
		if (next.HasValue) {
			I.selected = next.Value;
			I.MoveMarker();
		}
	}

	public static void EnterMap() {
		if (I.entering) {
			return;
		}
		I.entering = true;
		GameManager.GM.currentMap = I.selected;
		SaveGame.SG.SaveCurrentMap();
		// MAP means the world map to StarFieldGame: the level's stars move again.
		GameManager.GM.state = GAME_STATE.NONE;
		SoundManager.SM.FadeOutMusic(MUSIC_ID.Worldmap);
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0, () => {
			Application.LoadLevel("GameScene");
		});
	}
}
