/*
 * A short flash drawn over a block that has just arrived in a bar. Its sprite fades out, and then
 * the object destroys itself.
 */
using UnityEngine;

public class ItemFade : MonoBehaviour
{
	Spritemap spritemap;
	
	float a = 0.5f;
	float decay = 0.05f;

	//INIT
	void Awake ()
	{
		this.spritemap = gameObject.GetComponent<Spritemap>();
		this.spritemap.Initialize(ATLAS_ID.ITEMS);
	}
	
	//	 Use this for initialization
	void Start ()
	{
		this.spritemap.SetFrameNum(62);
	}
	
	void FixedUpdate()
	{
		// Starting at 0.5 and dropping 0.05 per fixed update, alpha reaches zero after about ten
		// steps, and the object is then destroyed.
		this.a -= this.decay;
		Block.Colorize(gameObject, new Color(1f, 1f, 1f, this.a));
		
		if (this.a <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
