/*
 * Fades a single sprite in and out through methods named like the AniIn, AniOut and AniOutQuick
 * messages that ItemBar sends to GUIOverlay-tagged objects. Awake makes it transparent and stores
 * it in the static I. Start places it at local height ypos on the gradient background's layer.
 */
using UnityEngine;
using System.Collections;

public class Toplimit : MonoBehaviour
{
	public static Toplimit I;
	
	Spritemap spritemap;

	public static float ypos = 0.2253f;
	
	public void AniIn()
	{
		this.StartCoroutine("FadeIn");
	}
	
	public void AniOut()
	{		
		this.StartCoroutine("FadeOut");
	}
	
	public void AniOutQuick()
	{
		// Hides the sprite at once, with no fade.
		Block.Colorize(this.gameObject, new Color(1f, 1f, 1f, 0f));
	}
	
	public IEnumerator FadeIn()
	{
	    float t = 0.0f;
	    while (t <= 1.0)
		{
	        // Alpha rises with elapsed time and reaches 1 after about one second. FadeOut mirrors
	        // this, going from 1 to 0.
	        t += Time.deltaTime/1f;
			
	        Block.Colorize(this.gameObject, new Color(1f, 1f, 1f, t));
			
	        yield return null;
	    }
	}
	
	public IEnumerator FadeOut()
	{
	    float t = 0.0f;
		float a = 1f;
		
	    while (t <= 1.0)
		{
	        t += Time.deltaTime/1f;
			a = 1f - t;
			
	        Block.Colorize(this.gameObject, new Color(1f, 1f, 1f, a));
			
	        yield return null;
	    }
	}
	
	void Awake ()
	{
		I = this;	
		this.spritemap = GetComponent<Spritemap>();
		Block.Colorize(this.gameObject, new Color(1f, 1f, 1f, 0f));
	}
	
	// Use this for initialization
	void Start ()
	{
		Vector3 v = transform.localPosition;
		v.y = ypos;
		transform.localPosition = v;
		
		gameObject.layer = GradientBackground.INSTANCE.gradientLayer;
		
		this.spritemap.Initialize(ATLAS_ID.TOPLIMIT);
		this.spritemap.SetFrameNum(1);
	}
	

}
