/*
 * Drives an enemy gun character built from a Block and a Gun on the same GameObject, plus child
 * sprites for body, head, eyes, mouth and decorations. Awake caches these parts and Init sets
 * their frames and leaves the gun inactive and locked. Activate opens the eyes, raises the head
 * and, after 2.5 s, unlocks the gun and starts AdjustAim, whose ShowNextTarget coroutine steps the
 * angle toward the closest player. The jump, fall, move and shoot animations chain through iTween
 * oncomplete calls into FinishAni, which clears g.busy, redraws the trajectory and activates the
 * gun if it is still inactive. BlockField.I.objectsToWait holds this object while the eye opening
 * or an aim sweep is running.
 */
using UnityEngine;
using System.Collections;
using System;

public class Gundian : MonoBehaviour 
{
    /// <summary>
    /// Both references are read from this GameObject in Awake, so any value assigned in the
    /// Inspector is replaced there.
    /// </summary>
    public Block b;
    public Gun g;

    /// <summary>
    /// Invoked once when a ShowNextTarget sweep ends and then set back to null, so a caller must
    /// assign it again before each aim.
    /// </summary>
    public Action OnAimComplete = null;

    public Gun targetGun;     // player
    /// <summary>
    /// Grid point where the drawn trajectory last ended. It starts at the gun's own cell in Init
    /// and changes only when DrawTrajectory returns a non-zero vector. AdjustAim compares the
    /// player's column against it to choose the sweep direction.
    /// </summary>
    public Vector2 currentTarget = Vector2.zero;
    
    private GameObject main;
    private GameObject headGO;
    
    private Spritemap body;
    private Spritemap deco;
    private Spritemap head;
    private Spritemap eyes;
    private Spritemap mouth;
    private Spritemap decoHead;

    private int ANI_BLINK;

    /// <summary>
    /// Mouth frame for the current aim, derived in UpdateAngle and reused by Speak so that talking
    /// keeps the aiming pose.
    /// </summary>
    private int bodyFrame = 1;
    private int ANI_EYES_START;

    /// <summary>
    /// Remaining mouth-open ticks for Speak, counted down once per 0.13 s tick.
    /// </summary>
    private int talkCnt = 0;
    
    private static float JUMP_HEIGHT = 0.2f;
    private static float BODY_ANI = 0.05f;
    private static float ANI_JUMP_TIME = 0.2f;

    /// <summary>
    /// Resting local head position, captured in Init with y forced to -0.375. Deactivate tweens the
    /// head back to it.
    /// </summary>
    private Vector3 headPosStart;
    /// <summary>
    /// Static, so every instance shares one value, and each Init overwrites it with that instance's
    /// head z.
    /// </summary>
    private static float HEAD_Z = -0.00015f;

    /// <summary>
    /// Speak appends "-1", "-2" or "-3" to this name at random.
    /// </summary>
    private string speechBubbleSfx = "SpeechBubble4";

    public int GetGX()
    {
        return b.GetGX();
    }

    public int GetGY()
    {
        return b.GetGY();
    }

    public int GetAngleID()
    {
        return g.GetAngleID();
    }

    /// <summary>
    /// The children Main, Head, Deco, Eyes, Mouth and DecoHead must exist, or the .gameObject
    /// access on the FindChild result throws.
    /// </summary>
    void Awake()
    {
        b = GetComponent<Block>();
        g = GetComponent<Gun>();
        g.isEnemy = true;
        g.isSelectable = false;
        g.isUniDir = true;

        main = transform.FindChild("Main").gameObject;
        headGO = main.transform.FindChild("Head").gameObject;

        body = main.GetComponent<Spritemap>();
        deco = main.transform.FindChild("Deco").gameObject.GetComponent<Spritemap>();
        head = headGO.GetComponent<Spritemap>();
        eyes = headGO.transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
        mouth = headGO.transform.FindChild("Mouth").gameObject.GetComponent<Spritemap>();
        decoHead = headGO.transform.FindChild("DecoHead").gameObject.GetComponent<Spritemap>();
        
    }
	
    void Start()
    {
        Init();      
    }

    /// <summary>
    /// Public so it can be rerun. It ends with g.active false and lockShotMode true, so nothing
    /// aims until Activate's delayed callback clears the lock.
    /// </summary>
    public void Init()
    {
        ATLAS_ID atlasID = ATLAS_ID.GUNDIAN;

        if (g.charSubType == CHAR_SUBTYPE.GUNDIAN_STONE)
        {
            atlasID = ATLAS_ID.GUNDIAN_STONE;
        }

        ATLAS_ID decoAtlasID = ATLAS_ID.GUNDIAN_DECO;
        int decoX = 0;

        if (BlockLevel.decoType == DECO_TYPE.SNOW)
        {
            decoX = 0;
        }

        body.Initialize(atlasID);
        body.SetFrame(1, 7);
        deco.Initialize(decoAtlasID);
        deco.SetFrame(decoX, UnityEngine.Random.Range(4 ,6));
        head.Initialize(atlasID);
        head.SetFrame(0, 7);
        eyes.Initialize(atlasID);
        // The first ten entries hold one frame, so at 0.1 s each the eyes stay unchanged for about
        // a second before they alternate.
        ANI_EYES_START = eyes.AddAnim(new int[] { 19, 19, 19, 19, 19, 19, 19, 19, 19, 19, 18, 17, 18, 17, 18, 17,17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17, 17 }, 0.1f, false);
        
        mouth.Initialize(atlasID);
        decoHead.Initialize(decoAtlasID);
        decoHead.SetFrame(decoX, UnityEngine.Random.Range(1, 3));

        g.trajectoryColor = "000000";

        SetMouthFrame(FRAME_BODY.OFF);
        SetEyeFrame(FRAME_EYES.OFF);

        // The head's current x and z are kept, but y is pinned to -0.375, and the head is moved
        // there at once.
        headPosStart = headGO.transform.localPosition;
        headPosStart.y = -0.375f;
        headGO.transform.localPosition = headPosStart;
        HEAD_Z = headPosStart.z;

        ANI_BLINK = eyes.AddAnim(new int[] { 18, 17, 18, 17 }, 0.1f, false);
      
        g.active = false;
        g.lockShotMode = true;
        currentTarget = new Vector2(g.GetGX(), g.GetGY());        
    }
    
    /// <summary>
    /// With angle 0 the mouth uses frame 1. Otherwise the angle ID is bucketed by integer division.
    /// For example, with 21 gunAngles the divisor is (21-1)/5 = 4, so angle 10 gives 10/4 = 2,
    /// Max(1,2)+1 = 3, and angles 1 to 7 all give 2. gunAngles needs at least 6 entries, or the
    /// divisor is 0 and the division throws.
    /// </summary>
    public void UpdateAngle()
    {     
        if (g.GetAngleID() == 0)
        {
            mouth.SetFrame(0, 1);
        }
        else
        {            
            bodyFrame = Mathf.Max(1, (int)Mathf.Round(g.GetAngleID() / ((GunUtils.I.gunAngles.Length - 1) / 5))) + 1;
            mouth.SetFrame(0, bodyFrame);

            Vector2 v = g.DrawTrajectory(true);
            if (v != Vector2.zero)
            {
                currentTarget = v;
            }          
        }
    }

    /// <summary>
    /// Timeline: the eye animation starts at once. At 2 s the head begins to rise and nearby
    /// animals are shooed. At 2.5 s the gun unlocks and aims. When the head tween ends,
    /// AniJumpDown(0.3) returns it and FinishAni runs.
    /// </summary>
    public void Activate(bool force = false)
    {        
        g.active = true;

        // The gameObject added here is removed only inside eyes.callback below.
        if (g.dataObj.holdOnActivation)
        {
            BlockField.I.objectsToWait.Add(gameObject);
        }
        
        // The aim starts 0.5 s after the head begins its 1 s rise, so the sweep overlaps the
        // raise.
        GameManager.DelayCallback(2.5f, () =>
        {
            // Only guns whose label lacks "Gundian" unlock and start aiming here, if not destroyed meanwhile.
            if (g != null && g.label.IndexOf("Gundian") == -1)
            {
                g.lockShotMode = false;
                g.SetAngle(g.angleStart);
                g.DrawTrajectory(false);
                AdjustAim();
            }

            return;
        });
             

        eyes.callback = () =>
        {
            // Blink loops only while g.active is true, so Deactivate ends it both by clearing the
            // flag and by stopping the coroutine.
            StartCoroutine("Blink");

            if (g.dataObj.holdOnActivation)
            {
                BlockField.I.objectsToWait.Remove(gameObject);
            }

            if (g.OnActivatedCallback != null)
            {
                g.OnActivatedCallback();
            }
            return;
        };

        eyes.Play(ANI_EYES_START, true);

        iTween.MoveTo(headGO, 
            iTween.Hash(
            "y", JUMP_HEIGHT,
            "time", 1f,
            "delay", 2f, 
            "isLocal", true,
            "easetype","easeOutQuad",
            "oncomplete", "AniJumpDown", "oncompletetarget", gameObject, "oncompleteparams", 0.3f));
        

        GameManager.DelayCallback(2f, () =>
        {
            // The gun's grid cell and a radius of 4 are passed.
            GunUtils.I.ShooAwayAnimals(g.GetGX(), g.GetGY(), 4f);
            return;
        });
    }

    /// <summary>
    /// Clears g.active first, which also stops the idle bob chain at its next turn, because
    /// MoveBodyUpAni and MoveBodyDownAni both check it.
    /// </summary>
    public void Deactivate()
    {
        g.active = false;
        SetMouthFrame(FRAME_BODY.OFF);
        SetEyeFrame(FRAME_EYES.OFF);
        g.SetAngle(0);
        g.DeactivateInfos();
        StopCoroutine("Blink");

        // The running head tweens are stopped first so the return tween does not fight the bob or
        // the jump.
        iTween.Stop(headGO);
        iTween.MoveTo(headGO, 
            iTween.Hash(
            "position", headPosStart, 
            "time", 1f, 
            "isLocal", true,
            "easetype", "easeOutQuad"));
    }

    public void TryMoving(bool enemies)
    {

    }

    /// <summary>
    /// Sets busy, which FinishAni clears at the end of the chain. deltaY is the row change between
    /// GetOGY and GetGY. main is shifted by that many blocks so the body still shows at the old
    /// row, then it tweens to JUMP_HEIGHT. For example, time 0.1 and deltaY 2 give t = 0.1 + 2*0.2
    /// = 0.5 s up, then AniJumpDown(0.1) down.
    /// </summary>
    public void AniJump(float time)
    {
        g.busy = true;

        int deltaY = b.GetOGY() - GetGY();

        Vector3 pos = transform.localPosition;
        pos.x = 0;
        pos.y = deltaY * BlockField.BLOCK_SIZE;
        main.transform.localPosition = pos;
        
        float t = time + (Mathf.Abs(deltaY) * 0.2f);
        // body
        iTween.MoveTo(main, 
            iTween.Hash(
            "position", new Vector3(0, JUMP_HEIGHT, 0), 
            "time", t,
            "isLocal", true,
            "easetype", "easeOutQuad",
            "oncomplete", "AniJumpDown", "oncompletetarget", gameObject, "oncompleteparams", time));

        // head
        iTween.Stop(headGO);
        // The head is snapped to y 0 so it dips from a fixed height, whatever bob or shot tween
        // was running.
        Vector3 hpos = headGO.transform.localPosition;
        hpos.y = 0;
        headGO.transform.localPosition = hpos;

        iTween.MoveTo(headGO, 
            iTween.Hash(
            "y", -0.1f, 
            "time", t,
            "isLocal", true,
            "easetype", "easeOutQuad"));
    }

    /// <summary>
    /// Only the body tween carries the FinishAni callback; the head tween lands silently.
    /// </summary>
    public void AniJumpDown(float time)
    {
        iTween.MoveTo(main, iTween.Hash("position", new Vector3(0, 0, 0), "time", time, "isLocal", true, "easetype", "easeInQuad", "oncomplete", "FinishAni", "oncompletetarget", gameObject));
        iTween.MoveTo(headGO, iTween.Hash("y", 0, "time", time, "isLocal", true, "easetype", "easeInQuad"));        
    }

    public void AniUp()
    {
    }

    /// <summary>
    /// With ani false nothing is moved and busy is left as it is. With ani true, main starts offset
    /// at the old row and drops linearly to 0.
    /// </summary>
    public void AniFall(bool ani)
    {
        if (ani)
        {
            g.busy = true;            

            int deltaY = b.GetOGY() - GetGY();

            Vector3 pos = transform.localPosition;
            pos.x = 0;
            pos.y = deltaY * BlockField.BLOCK_SIZE;
            main.transform.localPosition = pos;

            float time = Mathf.Abs(deltaY) * (0.1f);
            // The fall therefore lasts 0.1 s for any height.
            time = 0.1f;

            // body         
            iTween.MoveTo(main, iTween.Hash("position", new Vector3(0, 0, 0), "time", time, "isLocal", true, "easetype", "linear", "oncomplete", "FinishAni", "oncompletetarget", gameObject));
        }
    }
    

    public void AniMove()
    {
        // This runs when the current cell is not passable but the cell at y+1 is.
        if (!BlockField.IsPassable(GetGX(), GetGY()) && BlockField.IsPassable(GetGX(), GetGY()+1))
        {
            b.SetUp();
        }

        // The jump runs over half of ANI_JUMP_TIME, that is 0.1 s up plus the row term, while the
        // horizontal slide below runs for the full 0.2 s.
        AniJump(ANI_JUMP_TIME / 2.0f);

        // The object is moved back one block against g.dir and then tweened forward by one block,
        // so it ends where the grid puts it.
        Vector3 pos = transform.position;
        pos.x -= BlockField.BLOCK_SIZE * g.dir;
        transform.position = pos;

        iTween.MoveBy(
            gameObject, 
            iTween.Hash(
            "amount", 
            new Vector3(BlockField.BLOCK_SIZE * g.dir, 0, 0), 
            "time", ANI_JUMP_TIME,
            "easetype", "linear"));
    }

    /// <summary>
    /// Each call starts another Speak coroutine, and concurrent ones share talkCnt.
    /// </summary>
    public void StartSpeaking(int talkCnt = 99999)
    {
        this.talkCnt = talkCnt;
        StartCoroutine("Speak");
    }

    IEnumerator Speak()
    {
        while (true)
        {
            if (speechBubbleSfx != null)
            {
                SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), 0.5f, false);
            }

            // Post-decrement tests the old value. With talkCnt 3, ticks one to three open the
            // mouth, and the fourth closes it, still playing a sound, and stops the coroutine.
            if (talkCnt-- <= 0)
            {
                mouth.SetFrame(0, bodyFrame);
                StopCoroutine("Speak");
            }
            else
            {
                mouth.SetFrame(1, bodyFrame);
            }

            yield return new WaitForSeconds(0.13f);
        }
    }

    /// <summary>
    /// This does nothing while lockShotMode is set. dir becomes 1 when the closest player's column
    /// lies left of currentTarget.x and -1 otherwise.
    /// </summary>
    public void AdjustAim()
    {
        if (!g.lockShotMode)
        {
            targetGun = GunUtils.I.GetClosestPlayer(g);
            
            int dir = -1;

            if (targetGun.GetGX() < currentTarget.x)
            {                
                dir = 1;
            }
            
            StartCoroutine("ShowNextTarget",dir);            
        }
    }

    /// <summary>
    /// Each 0.05 s tick steps the angle by dir, clamped to [angleStart, angleEnd]. The sweep stops
    /// when the column test passes, after at most 21 ticks (cnt runs 20 down to 0), or when the
    /// angle sits at either end, even if it started there.
    /// </summary>
    IEnumerator ShowNextTarget(int dir = 1)
    {
        BlockField.I.objectsToWait.Add(gameObject);

        bool found = false;
        int cnt = 20;

        while (!found)
        {
            g.SetAngle(Mathf.Min(Mathf.Max(GetAngleID()+dir, g.angleStart), g.angleEnd));

            if (dir == 1)
            {
                if (targetGun.GetGX() >= currentTarget.x)
                {
                    found = true;
                }

                SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle, SOUND_ID.ChangeAngle_vol, false);
            }
            else
            {
                int yDelta = 0;
                // When the player is higher than the target and more than 6 columns away, the
                // column test is shifted by the height gap. For a player at (10,8) and a target at
                // (3,5), yDelta is 3, and 10-3 = 7 > 3, so the sweep continues.
                if (targetGun.GetGY() > currentTarget.y && Mathf.Abs(currentTarget.x - targetGun.GetGX()) > 6)
                {
                    yDelta = targetGun.GetGY() - (int)currentTarget.y;
                }
                
                if (targetGun.GetGX()-yDelta <= currentTarget.x)
                {
                    found = true;
                }

                SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle+"1", SOUND_ID.ChangeAngle_vol, false);
            }

            if (cnt-- <= 0)
            {
                found = true;
            }

            if (g.angleID >= g.angleEnd || g.angleID <= g.angleStart)
            {
                found = true;
            }
            
            yield return new WaitForSeconds(0.05f);
        }
        if (OnAimComplete != null)
        {
            OnAimComplete();
            OnAimComplete = null;
        }

        BlockField.I.objectsToWait.Remove(gameObject);
        StopCoroutine("ShowNextTarget");
    }

    /// <summary>
    /// The head snaps to y 0, dips 0.1 over 0.1 s, then MoveShootUpAni raises it 0.1 over 0.7 s and
    /// calls FinishAni.
    /// </summary>
    public void StartShootAni()
    {
        SetBodyStartPos();
        SetEyeFrame(FRAME_EYES.OFF);

        iTween.MoveBy(headGO, iTween.Hash("y", -BODY_ANI * 2, "time", 0.1f, "easetype", "easeOutQuad", "oncomplete", "MoveShootUpAni", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Private but still reached, because iTween's oncomplete calls it by name on this GameObject.
    /// </summary>
    private void MoveShootUpAni()
    {
        iTween.MoveBy(headGO, iTween.Hash("y", BODY_ANI * 2, "time", 0.7f, "easetype", "easeInQuad", "oncomplete", "FinishAni", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Common end point of the jump, fall and shoot animations. The trajectory and infos are
    /// redrawn only when the armor renderer is disabled and the shot is unlocked. If the gun is
    /// still inactive, the first landing activates it.
    /// </summary>
    public void FinishAni()
    {
        g.busy = false;
        SetEyeFrame(FRAME_EYES.DEFAULT);

        b.AdaptOldPos();
        MoveBodyUpAni();

        // show trajectory again        
        UpdateAngle();
        if (!g.armor.gameObject.renderer.enabled && !g.lockShotMode)
        {
            Vector2 v = g.DrawTrajectory(false); 
            if (v != Vector2.zero)
            {
                currentTarget = v;
            }
            g.ActivateInfos(true);
        }       

        if (!g.active)
        {
            Activate();
        }

        g.CheckBottomBlockAction();
    }

    public void StartSwimAni()
    {

    }

    public void StopSwimAni()
    {
    }
       
    /// <summary>
    /// Stops every head tween, including the bob chain, so the shot dip starts from y 0.
    /// </summary>
    void SetBodyStartPos()
    {
        iTween.Stop(headGO);
        Vector3 pos = headGO.transform.localPosition;
        pos.y = 0;
        headGO.transform.localPosition = pos;                       
    }

    /// <summary>
    /// With MoveBodyDownAni this forms a ping-pong of ±0.05 over 1 s each way that keeps going only
    /// while g.active holds.
    /// </summary>
    void MoveBodyUpAni()
    {
        if (g.active)
        {
            iTween.MoveBy(headGO, iTween.Hash("y", BODY_ANI, "time", 1f, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject));
        }
    }

    void MoveBodyDownAni()
    {
        if (g.active)
        {
            iTween.MoveBy(headGO, iTween.Hash("y", -BODY_ANI, "time", 1f, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyUpAni", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Waits Random.value*5, that is 0 to 5 s, between blinks. It skips blinking while swimming or
    /// unable to fire, and ends once g.active is false.
    /// </summary>
    public IEnumerator Blink()
    {
        while (g.active)
        {           
            if (!g.isSwimming && g.canFire)
            {
                eyes.Play(ANI_BLINK, true);
            }

            yield return new WaitForSeconds(UnityEngine.Random.value * 5f);
        }

        yield break;

    }

    /// <summary>
    /// Column 0 is fixed and the enum's integer value selects the frame. SetEyeFrame does the same
    /// with column 2.
    /// </summary>
    void SetMouthFrame(FRAME_BODY label)
    {
        mouth.SetFrame(0, (int)label);
    }

    void SetEyeFrame(FRAME_EYES label)
    {
        eyes.SetFrame(2, (int)label);
    }
}
