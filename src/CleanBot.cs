/*
 * Animates a cleaning robot that shares its object with a Block and a Gun and takes its direction,
 * step count and state from the Gun. AniMove sets the sprite back one block, leaves cleaning
 * bubbles behind it and calls Drive, whose tween ends in DriveFinish. DriveFinish either asks the
 * Gun to move again or stops the wheel animation and fires onDriveComplete. Blink and Speak run
 * alongside as coroutines.
 */
using System;
using UnityEngine;
using System.Collections;

public class CleanBot : MonoBehaviour
{
    string speechBubbleSfx = "SpeechBubble4";

    public Block b;
    public Gun g;

    GameObject main;
    GameObject headGO;
    GameObject faceGO;
    Spritemap body;
    Spritemap face;
    Spritemap neck;
    Spritemap eyes;
    
    int ANI_DRIVE;
    int ANI_BLINK;

    Vector3 headStartPos = new Vector3(0.1239023f, 0.4408245f, -0.0001f);

    /// <summary>
    /// Facing left (dir -1) moves the atlas start 128 to the right. Init reads this for every part,
    /// so the facing at Init time decides the sprites.
    /// </summary>
    public Atlas GetAtlas()
    {
        Atlas a = Atlas.GetAtlas(ATLAS_ID.CLEANBOT);
        if (g.dir == -1)
        {
            a.startX += 128;
        }
        return a;
    }

    public System.Action OnAniComplete;
    /// <summary>
    /// Parts are found by name (Main, Head, Face, Body, Neck, Eyes), and a missing child ends in a
    /// NullReferenceException.
    /// </summary>
    void Awake()
    {
        b = GetComponent<Block>();
        g = GetComponent<Gun>();

        main = transform.FindChild("Main").gameObject;

        headGO = main.transform.FindChild("Head").gameObject;
        faceGO = headGO.transform.FindChild("Face").gameObject;

        body = main.transform.FindChild("Body").gameObject.GetComponent<Spritemap>();
        face = faceGO.GetComponent<Spritemap>();
        neck = headGO.transform.FindChild("Neck").gameObject.GetComponent<Spritemap>();
        eyes = faceGO.transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
        g.isEnemy = false;
        g.ignorePhysics = true;
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        Vector3 pos = this.transform.position;
        pos.z = BlockField.GetLayer(LAYER.GUNBG);
        this.transform.position = pos;

        body.Initialize(GetAtlas());
        body.SetFrameNum(1);
        face.Initialize(GetAtlas());
        face.SetFrameNum(3);
        eyes.Initialize(GetAtlas());
        eyes.SetFrameNum(9);
        neck.Initialize(GetAtlas());
        neck.SetFrameNum(5);

        ANI_DRIVE = body.AddAnim(new int[] {1,2}, 0.2f, true);
        // The eyes rest on frame 9 and the blink ends on 9, so each blink returns to the rest
        // frame.
        ANI_BLINK = eyes.AddAnim(new int[] { 10, 9, 10, 9 }, 0.1f, false);

        StartCoroutine("Blink");
    }

    /// <summary>
    /// With dir 1, the sprite moves left by BLOCK_SIZE, bubbles appear at gx - 1, and Drive slides
    /// the sprite right by 1 over one second.
    /// </summary>
    public void AniMove()
    {
        Vector3 pos = this.transform.position;
        pos.x -= BlockField.BLOCK_SIZE * g.dir;
        transform.position = pos;
        CleaningBubbles.Create(g.GetGX() - g.dir, g.GetGY());
        Drive();
    }
    public void Drive()
    {
        iTween.MoveBy(this.gameObject, iTween.Hash("x", g.dir,
                                                    "time", 1,
                                                    "easetype", "linear",
                                                    "oncomplete", "DriveFinish",
                                                    "oncompletetarget", this.gameObject));
        PlayAniDrive();
    }

    public System.Action onDriveComplete;
    /// <summary>
    /// steps is tested before it is decremented. With steps 3, the first two completions request
    /// another move and the third one stops, leaving steps 0.
    /// </summary>
    public void DriveFinish()
    {
        if (g.steps-- > 1)
        {
            if (g.dir == 1)
            {
                g.MoveRight();
            }
            else
            {
                g.MoveLeft();
            }
        }
        else
        {
            StopAniDrive();
            if (onDriveComplete != null)
            {
                onDriveComplete();
            }
        }
    }
    public void PlayAniDrive()
    {
        body.Play(ANI_DRIVE, true);
    }
    public void StopAniDrive()
    {
        body.Stop(ANI_DRIVE);
    }
    /// <summary>
    /// Slides the face 0.3 toward dir over one second, then AniComplete fires OnAniComplete.
    /// </summary>
    public void PlayWatchAni()
    {
        iTween.MoveBy(faceGO, iTween.Hash("x", 0.3f * g.dir,
                                            "time", 1,
                                            "easetype", "linear",
                                            "oncomplete", "AniComplete",
                                            "oncompletetarget", this.gameObject));
    }
    // iTween calls methods by name, so the delegate is run from here.
    void AniComplete()
    {
        if (OnAniComplete != null)
        {
            OnAniComplete();
        }
    }

    int talkCnt;
    public void StartSpeaking(int talkCnt = 99999)
    {
        this.talkCnt = talkCnt;
        StartCoroutine("Speak");
    }
    /// <summary>
    /// Toggles the face between frames 3 and 4 every 0.13 s and plays a sound on each pass. When
    /// talkCnt runs out, it restores frame 3 and stops.
    /// </summary>
    IEnumerator Speak()
    {
        while (true)
        {
            if (speechBubbleSfx != null)
            {
                SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), 0.5f);
            }
            if (talkCnt-- <= 0)
            {
                face.SetFrameNum(3);
                this.StopCoroutine("Speak");
            }
            else if (face.GetFrameNum() == 3)
            {
                face.SetFrameNum(4);
            }
            else
            {
                face.SetFrameNum(3);
            }
            yield return new WaitForSeconds(0.13f);
        }
    }

    /// <summary>
    /// Skips a blink while the bot is swimming or cannot fire. Pauses between blinks last from 0 to
    /// 5 s.
    /// </summary>
    public IEnumerator Blink()
    {
        while (true)
        {
            if (!g.isSwimming && g.canFire)
            {
                eyes.Play(ANI_BLINK, true);
            }            
            yield return new WaitForSeconds(UnityEngine.Random.value * 5);
        }
    }
}
