using UnityEngine;

// An emoticon over a character.
public class Emo : MonoBehaviour {

	public static void Create(EMO_TYPE type, GameObject target, EMO_ALIGN align) {
	}
}
