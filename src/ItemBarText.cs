/*
 * Shows, as half-transparent text, how many inventory entries do not fit in the visible slots. The
 * single instance is reached through the static I.
 */
using UnityEngine;

public class ItemBarText : MonoBehaviour
{
	public static ItemBarText I;
	bool active;
	float TRANS = 0.5f;
	
	GUIText textfield;

	//FUNCTIONS
	public void Show(string num)
	{
		// An empty string clears the label; alpha is still set to half.
		this.textfield.text = num;		
		this.SetAlpha(this.TRANS);
	}

	//INIT
	void Awake()
	{	
		I = this;
	}
	
	//	 Use this for initialization
	void Start()
	{
		this.textfield = this.GetComponent<GUIText>();
		this.textfield.text = string.Empty;
		this.textfield.fontSize = 2;
	}
	
	void SetAlpha(float a)
	{
		Color c = this.textfield.material.color;
		c.a = a;
	    this.textfield.material.color = c;
	}
}
