/*
 * Recolours the starfield material to a fixed hex colour but keeps the material's alpha; setAlpha
 * later changes only alpha on the colour read in Start.
 */
using UnityEngine;

public class Starfield : MonoBehaviour {

	public static Starfield INSTANCE;
	private Color color;

	public Starfield() { }

	void Awake() {
		INSTANCE = this;
	}

	void Start () {
		color = renderer.material.GetColor("_Color");
		float alpha = color.a;
		color = SpriteUtils.HexToColor("3e4e5b", 1f);
		color.a = alpha;
		renderer.material.SetColor("_Color",color);
	}	

	public void setAlpha(float a) {
		color.a = a;
		renderer.material.SetColor("_Color",color);
	}

}
