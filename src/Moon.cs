using UnityEngine;
using System.Collections;
using System;

public class Moon : MonoBehaviour 
{
    public static Moon I;

    public EYEPOS mainEyeDir = EYEPOS.RIGHT;
    public EYEPOS currentEyeDir;

    public float eyeposZ = -0.5f;

    GameObject body;
    GameObject eyes;

    Spritemap bodySM;
    Spritemap eyesSM;
    
    public int dir = 1; // player-looking

    private float EYE_Y = 0.5f;
    private float EYE_MAX_X = 0.55f;
    private float EYE_MAX_Y = -0.1f;
    
    private float alpha = 1f;

    int ANI_BLINK;

    private float startScale = 0;

    public enum EYEPOS
    {
        LEFT = 1,
        CENTER = 10,
        RIGHT = 2,
        
        LEFT_DOWN = 3,
        CENTER_DOWN = 11,
        RIGHT_DOWN = 4,
    }

    public void ToggleDir()
    {
        dir *= -1;
    }

    /// <summary>
    /// The value is stored so that a call made before Start, when body is still null, is applied by
    /// Start's SetAlpha(alpha).
    /// </summary>
    public void SetAlpha(float a)
    {
        alpha = a;
        if (body != null)
        {
            body.renderer.material.SetColor("_Color", new Color(1, 1, 1, a));
        }
    }

    /// <summary>
    /// Scales x and y relative to the x scale recorded in Awake. For example, a start scale of 2
    /// and s = 1.5 give 3.
    /// </summary>
    public void Scale(float s)
    {
        transform.localScale = new Vector3(startScale * s, startScale * s, 1f);
    }

    void Awake()
    {
        I = this;
        startScale = transform.localScale.x;
    }	

	// Use this for initialization
	void Start() 
    {
        body = transform.FindChild("Body").gameObject;

        bodySM = body.GetComponent<Spritemap>();
        bodySM.Initialize(ATLAS_ID.MOON);
        
        bodySM.SetFrameNum(1);

        ANI_BLINK = bodySM.AddAnim(new int[] { 1,2,1,2,1 }, 0.1f, false);

        SetAlpha(alpha);

        StartCoroutine("Blink");
	}

    public IEnumerator Blink()
    {
        while (true)
        {
            bodySM.Play(ANI_BLINK, true);
            // The int overload gives 3, 4 or 5 seconds between blinks.
            yield return new WaitForSeconds(UnityEngine.Random.Range(3, 6));
        }
        
    }

    void Update()
    {
        // Looks along the camera's forward with the camera's up, so the sprite stays parallel to
        // the view plane instead of pointing at the camera's position.
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
    }
}
