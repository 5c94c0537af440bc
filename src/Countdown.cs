using UnityEngine;
using System.Collections;

public class Countdown : MonoBehaviour
{
	public static Countdown I;
	public bool hold;
	int START_TIME=60;
	int time;
	bool active;
	float TRANS = 0.5f;
	
	GUIText textfield;

	//FUNCTIONS
	public void Show()
	{
		this.time = this.START_TIME;
		this.textfield.text = this.time.ToString();
		this.SetAlpha(this.TRANS);
		
		// The coroutine decrements before its first wait, so 60 is replaced by 59 in the same
		// frame.
		this.StartCoroutine("UpdateTime");
	}
	
	public void Hide()
	{
		this.SetAlpha(0f);
		this.StopCoroutine("UpdateTime");
		this.Stop();
	}
	
	public void StopCountdown()
	{
		// The running coroutine keeps ticking, so with time at 0 the next tick gives -1 and hides
		// the countdown.
		this.Stop();
	}
	
	void Stop()
	{
		this.active = false;
		this.time = 0;	
	}

	//INIT
	void Awake()
	{	
		I = this;
	}
	
	//	 Use this for initialization
	void Start () 
	{
		this.textfield = this.GetComponent<GUIText>();
		this.textfield.text = "00";
		this.SetAlpha(0f);
	}
	
	//FUNCTIONS
	IEnumerator UpdateTime()
	{
		this.active = true;
		
		while (true)
		{
			if (--this.time >= 0)
			{
				this.textfield.text = this.time.ToString();			
			}
			else
			{
				this.Hide();
				
				// Turning the object off and on again ends every coroutine running on it,
				// including this loop.
				gameObject.SetActive(false);
				gameObject.SetActive(true);
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	void SetAlpha(float a)
	{
		Color c = this.textfield.material.color;
		c.a = a;
	    this.textfield.material.color = c;
	}
}
