/*
 * Drives an animated on-board face built from sprite children: a face, a mouth, eyes and optional
 * sunglasses, plus a mobile unit with a head, scan lines and three drones. Awake finds and
 * initializes the parts and registers the instance in I. Start hides it, and Activate shows it and
 * starts the blink, flicker and line coroutines. Position is kept in the grid fields gx and gy.
 * The Fly methods tween toward them, and OnFlyFinish restarts the slow up-and-down breathing loop
 * and fires a one-shot callback. Moods pick sprite frames by building FRAME names from MOOD names.
 */
using System;
using UnityEngine;
using System.Collections;

public class BoardComputer : MonoBehaviour
{
    /// <summary>
    /// Values are sprite frame numbers. UpdateFaceFrame and UpdateMouthFrame look entries up by
    /// "FACE_" or "MOUTH_" plus a MOOD name, so every MOOD needs a matching FACE_ and MOUTH_ entry;
    /// a missing name makes Enum.Parse throw. Unnumbered entries follow the one before them, so
    /// FACE_OFF is 2 and MOUTH_OFF is 7.
    /// </summary>
    public enum FRAME
    {
        FACE_NORMAL = 1,
        FACE_OFF,
        FACE_SAD,
        FACE_HAPPY,
        FACE_ANGRY,
        FACE_WONDER = 11,
        FACE_PINCHED = 12,
        MOUTH_NORMAL = 6,
        MOUTH_OFF,
        MOUTH_SAD,
        MOUTH_HAPPY,
        MOUTH_ANGRY,
        MOUTH_WONDER = 16,
        MOUTH_PINCHED = 17,
        SUNGLASSES = 15,
        EYES = 20,
    };
    public enum BCM_FRAME
    {
        BASE = 1,
        LINES = 4,
    };
    public enum MOOD
    {
        OFF,
        NORMAL,
        SAD,
        HAPPY,
        ANGRY,
        WONDER,
        PINCHED
    };
    public enum EYEPOS
    {
        LEFT,
        CENTER,
        RIGHT,
        LEFT_TOP,
        CENTER_TOP,
        RIGHT_TOP,
    };
    /// <summary>
    /// Largest local offset of the eyes that LookAt uses, in x and in y.
    /// </summary>
    float EYE_MAX_X = 0.13f;
    float EYE_MAX_Y = 0.2f;
    /// <summary>
    /// Breathing bobs the body between gy - 0.2 and gy + 0.2, taking BODY_ANI_TIME seconds for each
    /// leg.
    /// </summary>
    float BODY_ANI = 0.4f;
    float BODY_ANI_TIME = 4;
    /// <summary>
    /// Divisor that turns a flight distance in cells into a duration in seconds; see the Fly
    /// methods.
    /// </summary>
    float flySpeedDiv = 4;
    string speechBubbleSfx = "SpeechBubble3";
    /// <summary>
    /// Local position that parks the third drone while it is not in use.
    /// </summary>
    Vector3 droneHidingPos = new Vector3(1.5f, -1, 1);
    float sunglassesTopY = 0.9f;

    /// <summary>
    /// Set by Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static BoardComputer I;
    /// <summary>
    /// One-shot: OnFlyFinish clears it before invoking it.
    /// </summary>
    public System.Action onFlyFinishCallback;
    public bool isActive;
    public bool hasFlightFinished;
    /// <summary>
    /// Only Create sets this. Activate shows the mobile unit, drones and breathing only when it is
    /// true.
    /// </summary>
    bool inMobileUnit;
    public bool isBreathing;
    /// <summary>
    /// Grid cell. The Fly methods update it when the flight starts, not when it ends.
    /// </summary>
    public int gx, gy;

    public Manual manual;

    Spritemap face;
    Spritemap mouth;
    Spritemap eyes;
    Spritemap head;
    Spritemap lines;
    Spritemap sunglasses;
    GameObject mobileUnit;

    Drone drone1;
    Drone drone2;
    Drone drone3;

    /// <summary>
    /// Current mood. Hide sets it to OFF without changing frames, and Flicker does nothing while it
    /// is OFF.
    /// </summary>
    MOOD mode;

    public static BoardComputer Create(BoardComputer.FRAME f = BoardComputer.FRAME.FACE_NORMAL)
    {
        // Awake runs during Instantiate for an active prefab, so InitDeco below can already use
        // the sunglasses sprite.
        GameObject go = (GameObject) Instantiate(Resources.Load(GunUtils.PATH + "BoardComputer"));
        BoardComputer bc = go.GetComponent<BoardComputer>();
        bc.transform.parent = BlockField.I.gameObject.transform;
        bc.inMobileUnit = true;
        bc.InitDeco(f);
        return bc;
    }

    /// <summary>
    /// Does nothing when no instance has awakened.
    /// </summary>
    public static void ShowGameOverReaction(BoardComputer.EYEPOS eyepos = BoardComputer.EYEPOS.CENTER)
    {
        if (BoardComputer.I != null)
        {
            BoardComputer.I.LookAt(eyepos);
            BoardComputer.I.SetMood(BoardComputer.MOOD.SAD);
        }
    }

    /// <summary>
    /// Animation id that face.AddAnim returns in Awake.
    /// </summary>
    protected int ANI_BLINK;
    /// <summary>
    /// Snaps to the new cell instead of flying. JumpToPos also stops every tween on the object,
    /// including the breathing loop.
    /// </summary>
    public void SetPos(int gx, int gy)
    {
        this.gx = gx;
        this.gy = gy;  
        JumpToPos();
    }
    public int GetGX()
    {
        return gx;
    }
    public int GetGY()
    {
        return gy;
    }
    /// <summary>
    /// Any frame other than SUNGLASSES destroys the sunglasses object, and ShowSunglasses and
    /// SetSunglassesUp/Down then have nothing to move. With SUNGLASSES the z scale is negated
    /// instead.
    /// </summary>
    public void InitDeco(BoardComputer.FRAME f)
    {
        if (f == BoardComputer.FRAME.SUNGLASSES)
        {
            Vector3 sca = sunglasses.gameObject.transform.localScale;
            sca.z *= -1;
            sunglasses.gameObject.transform.localScale = sca;
        }else{
            Destroy(sunglasses.gameObject);
        }
    }

    public void SetDepth(float z)
    {
        Vector3 pos = transform.position;
        pos.z = z;
        transform.position = pos;
    }
    /// <summary>
    /// Negates the z scale again, puts the glasses at the top offset, makes them visible and slides
    /// them down to local y 0 over one second.
    /// </summary>
    public void ShowSunglasses()
    {
        Vector3 sca = sunglasses.gameObject.transform.localScale;
        sca.z *= -1;
        sunglasses.gameObject.transform.localScale = sca;
        Vector3 pos = sunglasses.gameObject.transform.localPosition;
        pos.y = sunglassesTopY;
        sunglasses.gameObject.transform.localPosition = pos;
        sunglasses.gameObject.renderer.enabled = true;
        iTween.MoveTo(sunglasses.gameObject, iTween.Hash("y", 0, "time", 1f, "isLocal", true));
    }
    public void SetSunglassesUp(float t = 1)
    {
        iTween.MoveTo(sunglasses.gameObject, iTween.Hash("y", sunglassesTopY, "time", t, "isLocal", true));
    }
    public void SetSunglassesDown(float t = 1)
    {
        iTween.MoveTo(sunglasses.gameObject, iTween.Hash("y", 0, "time", t, "isLocal", true));
    }

    /// <summary>
    /// Duration is distance / 4, but at least one second: 8 cells take 2 s, and 2 cells give 0.5 s,
    /// which is raised to 1 s. Clearing isBreathing lets the current breathing leg end without
    /// scheduling the next one, and OnFlyFinish starts breathing again.
    /// </summary>
    public void FlyToX(int gx)
    {
        hasFlightFinished = false; 
        isBreathing = false;
        float moveStep = Mathf.Max(Mathf.Abs(this.gx - gx) / flySpeedDiv, 1);
        this.gx = gx;

        iTween.MoveTo(this.gameObject, iTween.Hash("x", gx,
                                                    "time", moveStep,
                                                    "easetype", "easeInOutQuad",
                                                    "oncomplete", "OnFlyFinish",
                                                    "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Works like FlyToX but has no one-second minimum, so a flight to the current gy gets zero
    /// time.
    /// </summary>
    public void FlyToY(int gy)
    {
        hasFlightFinished = false; 
        isBreathing = false;
        float moveStep = Mathf.Abs(this.gy - gy) / flySpeedDiv;
        this.gy = gy;
        iTween.MoveTo(this.gameObject, iTween.Hash("y", gy,
                                                    "time", moveStep,
                                                    "easetype", "easeInOutQuad",
                                                    "oncomplete", "OnFlyFinish",
                                                    "oncompletetarget", this.gameObject));
    }
    public void FlyByX(int gx, float timeMulti = 1)
    {
        hasFlightFinished = false; 
        // The tween stop below ends the breathing, so OnFlyFinish restarts it.
        isBreathing = false;
        // timeMulti scales the duration. Moving 6 cells with timeMulti 2 takes 6/4*2 = 3 s.
        float moveStep = Mathf.Abs(gx) / flySpeedDiv * timeMulti;
        iTween.Stop(this.gameObject);
        this.gx += gx;

        iTween.MoveBy(this.gameObject, iTween.Hash("x", gx,
                                                    "time", moveStep,
                                                    "easetype", "easeInOutQuad",
                                                    "oncomplete", "OnFlyFinish",
                                                    "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Works like FlyByX on the y axis: it stops running tweens and moves by a relative number of
    /// cells.
    /// </summary>
    public void FlyByY(int gy, float timeMulti = 1)
    {        
        hasFlightFinished = false; 
        isBreathing = false;
        iTween.Stop(this.gameObject);
        float moveStep = Mathf.Abs(gy) / flySpeedDiv * timeMulti;
        this.gy += gy;

        iTween.MoveBy(this.gameObject, iTween.Hash("y", gy,
                                                    "time", moveStep,
                                                    "easetype", "easeInOutQuad",
                                                    "oncomplete", "OnFlyFinish",
                                                    "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Places the object at the grid cell scaled by BlockField.BLOCK_SIZE and keeps the current z.
    /// </summary>
    public void JumpToPos()
    {
        iTween.Stop(this.gameObject);
        this.transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, this.transform.position.z);      
    }

    /// <summary>
    /// speakCnt is the number of mouth toggles before Speak restores the mood mouth and stops.
    /// </summary>
    public void StartSpeaking(int speakCnt = 9999)
    {
        this.speakCnt = speakCnt;
        StartCoroutine("Speak");
    }
    int speakCnt;

    /// <summary>
    /// Order matters here. SetMood sets the frames before the face becomes visible. The eye
    /// renderer is enabled just before Blink starts, since Blink hides and restores it on each
    /// blink. Outside a mobile unit, a single eight-toggle Flicker runs instead of the drones and
    /// breathing.
    /// </summary>
    public void Activate(bool withThirdDrone = false)
    {
        SetMood(MOOD.NORMAL);
        this.gameObject.SetVisibility(true);
        mobileUnit.SetVisibility(inMobileUnit);
        isActive = true;    
        if (inMobileUnit)
        {
            drone1.InitBCMode();
            drone2.InitBCMode();
            drone3.InitBCMode();
            // drone3 stays parked at droneHidingPos until ActivateThirdDrone moves it into view.
            drone3.transform.localPosition = droneHidingPos;
            drone3.StopDriveParticle();

            
            StartCoroutine("FlickerLines");
            Vector3 pos = this.transform.position;
            pos.z = BlockField.GetLayer(LAYER.COMPUTER);
            this.transform.position = pos;
            // isBreathing must be set before MoveBodyDownAni, which does nothing while it is
            // false.
            isBreathing = true;
            MoveBodyDownAni();
            if (withThirdDrone)
            {
                ActivateThirdDrone();
            }
            gameObject.ApplyGlobalTint();
        }
        else
        {
            StartCoroutine("Flicker", 8);
        }
        StartCoroutine("RandomFlicker");
        eyes.gameObject.renderer.enabled = true;
        StartCoroutine("Blink");
    }
    public void ActivateThirdDrone()
    {
        drone3.StartDriveParticle();
        // Visible slot below the unit. DeactivateThirdDrone returns the drone to droneHidingPos.
        drone3.transform.localPosition = new Vector3(1.5f, -2.83f, 0.1f);
    }
    public void DeactivateThirdDrone()
    {
        drone3.transform.localPosition = droneHidingPos;
    }
    /// <summary>
    /// Spawns a separate drone gun at gx + 1, gy - 2 and labels it "ThirdDrone". The built-in
    /// drone3 is not touched.
    /// </summary>
    public Drone GetThirdDrone()
    {
        Gun g = GunUtils.I.Create(CHAR_TYPE.DRONE, GetGX() + 1, GetGY() - 2, BlockField.I.gameObject);
        GunInitObj dataObj = new GunInitObj();
        dataObj.label = "ThirdDrone";
        g.dataObj = dataObj;
        g.label = "ThirdDrone";
        g.ignorePhysics = true;
        return g.GetComponent<Drone>();
    }

    public void Hide()
    {
        isActive = false;
        mode = MOOD.OFF;
        // Activate starts Blink, RandomFlicker and FlickerLines again. Speak keeps running while
        // hidden.
        StopCoroutine("Blink");
        StopCoroutine("RandomFlicker");
        StopCoroutine("FlickerLines");
        this.gameObject.SetVisibility(false);
    }

    /// <summary>
    /// OFF and PINCHED hide the eyes; every other mood shows them.
    /// </summary>
    public void SetMood(MOOD mode)
    {
        this.mode = mode;
        UpdateFaceFrame();
        UpdateMouthFrame();
        if (mode == MOOD.OFF || mode == MOOD.PINCHED)
        {
            HideEyes();
        }
        else
        {
            ShowEyes();
        }
    }
    /// <summary>
    /// EYEPOS.CENTER matches no case and keeps the zero offset, which centres the eyes. For
    /// example, RIGHT_TOP moves them to local (0.13, 0.2) over 0.2 s.
    /// </summary>
    public void LookAt(BoardComputer.EYEPOS pos)
    {
        float x = 0;
        float y = 0;
        switch (pos)
        {
            case BoardComputer.EYEPOS.LEFT:
                x = -EYE_MAX_X;
                break;
            case BoardComputer.EYEPOS.RIGHT:
                x = EYE_MAX_X;
                break;
            case BoardComputer.EYEPOS.CENTER_TOP:
                x = 0;
                y = EYE_MAX_Y;
                break;
            case BoardComputer.EYEPOS.LEFT_TOP:
                x = -EYE_MAX_X;
                y = EYE_MAX_Y;
                break;
            case BoardComputer.EYEPOS.RIGHT_TOP:
                x = EYE_MAX_X;
                y = EYE_MAX_Y;
                break;
        }
        iTween.MoveTo(eyes.gameObject, iTween.Hash("x", x,
                                                "y", y,
                                                "time", 0.2f,
                                                "isLocal", true,
                                                "easetype", "easeInOutQuad"));
    }
    /// <summary>
    /// Child objects are found by name, so the prefab needs Face, Mouth, Eyes, Sunglasses and
    /// MobileUnit, with Head, Lines and Drone1 to Drone3 inside MobileUnit. A missing child ends in
    /// a NullReferenceException. The face starts at FACE_OFF, with the eyes and sunglasses
    /// invisible.
    /// </summary>
    void Awake()
    {
        I = this;
        face = transform.FindChild("Face").gameObject.GetComponent<Spritemap>();
        mouth = transform.FindChild("Mouth").gameObject.GetComponent<Spritemap>();
        eyes = transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
        sunglasses = transform.FindChild("Sunglasses").gameObject.GetComponent<Spritemap>();
        face.Initialize(ATLAS_ID.BOARDCOMPUTER);
        mouth.Initialize(ATLAS_ID.BOARDCOMPUTER);
        eyes.Initialize(ATLAS_ID.BOARDCOMPUTER);
        sunglasses.Initialize(ATLAS_ID.BOARDCOMPUTER);
        face.SetFrameNum((int)FRAME.FACE_OFF);
        mouth.SetFrameNum((int)FRAME.MOUTH_OFF);
        eyes.SetFrameNum((int)FRAME.EYES);
        eyes.gameObject.renderer.enabled = false;
        sunglasses.SetFrameNum((int)FRAME.SUNGLASSES);
        sunglasses.gameObject.renderer.enabled = false;
        // Two frames of 2, the FACE_OFF value, for 0.1 s each. Blink's callback restores the mood
        // frame afterwards.
        ANI_BLINK = face.AddAnim(new int[] { 2, 2 }, 0.1f, false);

        mobileUnit = transform.FindChild("MobileUnit").gameObject;
        head = mobileUnit.transform.FindChild("Head").gameObject.GetComponent<Spritemap>();
        lines = mobileUnit.transform.FindChild("Lines").gameObject.GetComponent<Spritemap>();
        head.Initialize(ATLAS_ID.BOARDCOMPUTER_MOBILE);
        lines.Initialize(ATLAS_ID.BOARDCOMPUTER_MOBILE);
        head.SetFrameNum((int)BCM_FRAME.BASE);
        lines.SetFrameNum((int)BCM_FRAME.LINES);
        drone1 = mobileUnit.transform.FindChild("Drone1").gameObject.GetComponent<Drone>();
        drone2 = mobileUnit.transform.FindChild("Drone2").gameObject.GetComponent<Drone>();
        drone3 = mobileUnit.transform.FindChild("Drone3").gameObject.GetComponent<Drone>();
    }


    void Start()
    {
        // The computer starts hidden, with its coroutines stopped, until Activate is called.
        Hide();
    }

    /// <summary>
    /// iTween completion target for every Fly method.
    /// </summary>
    void OnFlyFinish() 
    {
        if (!isBreathing)
        {
            isBreathing = true;
            MoveBodyDownAni();
        }
        hasFlightFinished = true;
        if (onFlyFinishCallback != null)
        {
            // The callback is cleared before it runs, so a callback that sets a new one, for
            // example to chain another flight, keeps it.
            System.Action tempCallback = onFlyFinishCallback;
            onFlyFinishCallback = null;
            tempCallback();
        }
    }

    /// <summary>
    /// Adds the manual prefab as a child at a fixed offset beside the face.
    /// </summary>
    public void CreateManual()
    {
        GameObject manualGO = (GameObject)Instantiate(Resources.Load("Manual"));
        manualGO.transform.parent = this.transform;
        manualGO.transform.localPosition = new Vector3(3.127159f, 1.310945f, 0.01f);
        manual = manualGO.GetComponent<Manual>();
    }
    /// <summary>
    /// Needs manual to be set, normally by CreateManual. The object is destroyed 1.5 s after Finish
    /// is called.
    /// </summary>
    public void HideManual()
    {
        manual.Finish();
        Destroy(manual.gameObject, 1.5f);
    }



    void UpdateFaceFrame()
    {
        face.SetFrameNum((int)System.Enum.Parse(typeof(FRAME), "FACE_" + mode.ToString()));
    }
    void UpdateMouthFrame()
    {
        mouth.SetFrameNum((int)System.Enum.Parse(typeof(FRAME), "MOUTH_" + mode.ToString()));
    }
    /// <summary>
    /// Eyes are hidden through the sign of the z scale, which leaves renderer.enabled to Blink and
    /// Flicker; those two switch it on and off.
    /// </summary>
    void HideEyes()
    {
        Vector3 sca = eyes.gameObject.transform.localScale;
        sca.z = -1;
        eyes.gameObject.transform.localScale = sca;
    }
    void ShowEyes()
    {
        Vector3 sca = eyes.gameObject.transform.localScale;
        sca.z = 1;
        eyes.gameObject.transform.localScale = sca;
    }
    

    /// <summary>
    /// Each pass plays one of three speech sounds, since Random.Range with ints excludes 4, and
    /// toggles the mouth between MOUTH_OFF and MOUTH_NORMAL every 0.13 s. With speakCnt 2, passes 1
    /// and 2 toggle, and pass 3 finds 0, restores the mood mouth and stops, so three sounds play.
    /// </summary>
    IEnumerator Speak()
    {
        while (true)
        {
            if (speechBubbleSfx != null)
            {
                SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), 0.2f);
            }
            if (speakCnt-- <= 0)
            {
                UpdateMouthFrame();
                this.StopCoroutine("Speak");
            }
            else if (mouth.GetFrameNum() == (int)FRAME.MOUTH_OFF)
            {
                mouth.SetFrameNum((int)FRAME.MOUTH_NORMAL);
            }
            else
            {
                mouth.SetFrameNum((int)FRAME.MOUTH_OFF);
            }
            yield return new WaitForSeconds(0.13f);
        }
    }

    /// <summary>
    /// Toggles the mouth, eyes and face renderers cnt times, 0.05 s apart, then forces all three on
    /// so an odd count does not leave them hidden. Nothing happens while the computer is inactive
    /// or OFF.
    /// </summary>
    IEnumerator Flicker(int cnt = 6)
    {
        if (isActive && mode != MOOD.OFF)
        {
            while (cnt-- > 0)
            {
                mouth.renderer.enabled = !mouth.renderer.enabled;
                eyes.renderer.enabled = !eyes.renderer.enabled;
                face.renderer.enabled = !face.renderer.enabled;
                yield return new WaitForSeconds(0.05f);
            }
            mouth.renderer.enabled = true;
            eyes.renderer.enabled = true;
            face.renderer.enabled = true;
        }
        StopCoroutine("Flicker");        
    }

    /// <summary>
    /// Random.Range with int arguments: each burst is 2 or 3 toggles, and the pauses are whole
    /// seconds from 1 to 7.
    /// </summary>
    IEnumerator RandomFlicker()
    {
        while (true)
        {
            StartCoroutine("Flicker", UnityEngine.Random.Range(2, 4));
            yield return new WaitForSeconds(UnityEngine.Random.Range(1, 8));
        }
    }

    /// <summary>
    /// Hides the eyes and plays the face blink. The callback shows the eyes again and resets the
    /// face to the mood frame. Pauses between blinks last from 0 to 5 s.
    /// </summary>
    IEnumerator Blink() 
    {
        while (true)
        {
            eyes.gameObject.renderer.enabled = false;

            face.callback = delegate()
            {
                eyes.gameObject.renderer.enabled = true;
                UpdateFaceFrame();
            };
            face.Play(ANI_BLINK, true);
            
            yield return new WaitForSeconds(UnityEngine.Random.value * 5);
        }
    }

    IEnumerator FlickerLines()
    {
        while (true)
        {
            lines.renderer.enabled = !lines.renderer.enabled;
            yield return new WaitForSeconds(0.05f);
        }
    }
    /// <summary>
    /// MoveBodyUpAni and MoveBodyDownAni start each other on completion, bobbing the body around
    /// gy. Each leg checks isBreathing before it starts, so clearing the flag ends the loop at the
    /// next completion unless a tween stop ends it sooner.
    /// </summary>
    void MoveBodyUpAni()
    {
        if (isBreathing)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("y", gy + (BODY_ANI / 2),
                                                        "time", BODY_ANI_TIME,
                                                        "easetype", "easeInOutQuad",
                                                        "oncomplete", "MoveBodyDownAni",
                                                        "oncompletetarget", this.gameObject));
        }
    }
    void MoveBodyDownAni()
    {
        if (isBreathing)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("y", gy - (BODY_ANI / 2),
                                                        "time", BODY_ANI_TIME,
                                                        "easetype", "easeInOutQuad",
                                                        "oncomplete", "MoveBodyUpAni",
                                                        "oncompletetarget", this.gameObject));
        }
    }
}
