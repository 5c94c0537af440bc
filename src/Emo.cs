using UnityEngine;

/// <summary>
/// An emoticon over a character (its child, on the side of align); plays and destroys itself.
/// </summary>
public class Emo : MonoBehaviour {

	public static float TIME = 2f;

	public static void Create(EMO_TYPE type, GameObject target, EMO_ALIGN align) {
		GameObject go = new GameObject("Emo", typeof(MeshFilter), typeof(MeshRenderer), typeof(Spritemap), typeof(Emo));
		go.transform.parent = target.transform;
		// LEFT sits over the upper left corner of the character's cell.
		go.transform.localPosition = new Vector3(-0.2f, 0.4f, -0.2f);
		Spritemap s = go.GetComponent<Spritemap>();
		s.atlasName = "EMO_" + type;
		s.Play(s.AddAnim(new int[]{1,2,3,4}, 0.1f, false));
		Destroy(go, TIME);
	}
}
