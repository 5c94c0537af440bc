/*
 * Controls an owl sprite that is either perched or flying. Perched owls made by Create loop sit
 * and watch animations through a spritemap callback that picks the next mode at random. They
 * register in GunUtils.I.animals and can be scared into a side step or shooed into lifting off and
 * removing themselves. Flying owls made by CreateFlying either move right through the Fly
 * coroutine until they are 60 units past their start, or flutter and are steered by the FlyTo
 * methods, which set hasFlightFinished on arrival. Init, run from Start, builds the animations.
 */
using UnityEngine;
using System.Collections;

public class Owl : MonoBehaviour
{
    /// <summary>
    /// FLY shares the value 1 with SIT, so comparisons against MODE.SIT also match FLY.
    /// </summary>
    public enum MODE
    {
        SIT = 1,
        WATCH_LEFT = 2,
        WATCH_RIGHT = 3,

        SCARE = 7,

        FLY = 1,
        ATTACK = 4,
        LIFTOFF = 5
    }

    public MODE mode = MODE.SIT;

    public float flySpeed = 0.3f;
    public float flySpeedDiv = 4f;

    float speed = 0.05f;
    public int dir;

    /// <summary>
    /// Offset from a base frame to its paired frame in the sit and watch sequences.
    /// </summary>
    int w = 3;

    public int xOffset = 0;
    public int yOffset = 0;

    int ANI_SIT;
    int ANI_WATCHLEFT;
    int ANI_WATCHRIGHT;
    int ANI_SCARE;

    int ANI_FLY;
    int ANI_FLUTTER;
    int ANI_ATTACK;
    int ANI_LIFTOFF;

    public bool isFlyMode = false;

    public bool isWorldmap = false;

    public bool flyAutomatic;


    public Vector3 velocity;
    public float distance;

    /// <summary>
    /// Cleared when a FlyTo call starts and set by OnFlyFinish when that tween completes.
    /// </summary>
    public bool hasFlightFinished = false;

    private Vector3 lastPos;

    private Vector3 startPos;

    private Spritemap spritemap;
    
    /// <summary>
    /// The owl is placed at grid cell times BLOCK_SIZE on the foreground layer. The fields are set
    /// before Start, so Init sees them. yOffset shifts y by yOffset*0.0625 - 0.0625; for example, 0
    /// gives -0.0625 and 3 gives 0.125.
    /// </summary>
    public static void Create(int gx, int gy, int dir = -1, int xOffset = 0, int yOffset = 0)
    {
        var owl = (GameObject)Instantiate(Resources.Load(GunUtils.PATH + "Owl"));
        owl.transform.parent = BlockField.I.gameObject.transform;
        owl.transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, BlockField.GetLayer(LAYER.FOREGROUND));
        owl.GetComponent<Owl>().dir = dir;
        owl.GetComponent<Owl>().xOffset = xOffset;
        owl.GetComponent<Owl>().yOffset = yOffset;
    }

    /// <summary>
    /// Scale is 2 times the given factor. isFlyMode and flyAutomatic are set before Start so that
    /// Init takes the flying branch. inBg changes only the root object's layer.
    /// </summary>
    public static Owl CreateFlying(Vector3 startpos, int dir = 1,float scale = 1, bool inBg = true, bool flyAutomatic = true)
    {
        var owl = (GameObject)Instantiate(Resources.Load(GunUtils.PATH + "Owl"));
        owl.transform.parent = BlockField.I.gameObject.transform;
        owl.transform.localScale = new Vector3(2,2,1) * scale;
        owl.transform.localPosition = startpos;
        owl.GetComponent<Owl>().dir = dir;
        owl.GetComponent<Owl>().isFlyMode = true;
        owl.GetComponent<Owl>().flyAutomatic = flyAutomatic;
        

        if (inBg)
        {
            owl.layer = GameManager.layerEnvironment3D;
        }

        return owl.GetComponent<Owl>();
    }

    /// <summary>
    /// Reacts to a source within 10 world units in x and y, except while mode equals SIT.
    /// </summary>
    public void Scare(Vector2 source)
    {
        if (mode != MODE.SIT)
        {
            Vector3 pos = transform.position;

            if (Vector2.Distance(source, new Vector2(pos.x, pos.y)) <= 10)
            {
                StartScareAni();
            }
        }
    }

    public void ScareLittle(Vector2 source)
    {
        if (mode != MODE.SIT)
        {
            Vector3 pos = transform.position;

            if (Vector2.Distance(source, new Vector2(pos.x, pos.y)) <= 1f)
            {
                StartScareAni(14);
            }
        }
    }

    /// <summary>
    /// Ignored while already scaring. The owl slides 0.3 units against dir over 0.6 s after 0.1 s,
    /// returns after 0.5 s, and then ScareFinished sets SIT and runs the spritemap callback to pick
    /// the next idle animation.
    /// </summary>
    public void StartScareAni(int min = 4)
    {
        if (mode != MODE.SCARE)
        {
            mode = MODE.SCARE;

            int f = 7;
            ANI_SCARE = spritemap.AddAnim(new int[] { f, f + 1 }, 0.3f, true);

            spritemap.Stop();
            spritemap.SetFrameNum(f);

            MoveAniSide();
        }
    }

    void MoveAniSide()
    {
        float time = 0.3f;

        spritemap.Play(ANI_SCARE, true);

        iTween.MoveBy(gameObject, iTween.Hash("x", time * (dir * -1), "time", time * 2, "delay", 0.1f, "easetype", "linear", "oncomplete", "MoveAniBack", "oncompletetarget", gameObject));
    }

    void MoveAniBack()
    {
        float time = 0.3f;

        iTween.MoveBy(gameObject, iTween.Hash("x", time * (dir), "time", time * 2, "delay", 0.5f, "easetype", "linear", "oncomplete", "ScareFinished", "oncompletetarget", gameObject));
    }

    void ScareFinished()
    {
        spritemap.Stop();
        mode = MODE.SIT;
        spritemap.callback();
    }

    /// <summary>
    /// source.z is used as the radius. Returns true only when a lift-off was started, and an owl
    /// already lifting off is never restarted.
    /// </summary>
    public bool ShooAway(Vector3 source)
    {
        Vector3 pos = transform.position;
        if (mode != MODE.LIFTOFF && Vector2.Distance(new Vector2(source.x, source.y), new Vector2(pos.x, pos.y)) <= source.z)
        {
            StartLiftOffAni();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stopping the tweens first cancels a running scare slide. The owl then rises 25 units and
    /// moves 9 to 13 units in dir over 3 to 4 s before Remove is called.
    /// </summary>
    public void StartLiftOffAni()
    {
        mode = MODE.LIFTOFF;
        iTween.Stop(gameObject);
        
        spritemap.Initialize(GetAtlas(ATLAS_ID.OWL_FLY));
        PlayAniLiftOff();
        transform.localScale = new Vector3(2, 2, 1);

        SoundManager.I.PlaySound(SOUND_ID.BirdFlyAway, SOUND_ID.BirdFlyAway_vol, false);

        iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(dir * UnityEngine.Random.Range(9, 14), 25, 0), "time", UnityEngine.Random.value + 3, "easetype", "linear", "oncomplete", "Remove", "oncompletetarget", gameObject));

    }

    public void PlayAniFlutter()
    {
        spritemap.Stop();
        spritemap.Play(ANI_FLUTTER, true);
    }

    public void PlayAniAttack()
    {
        spritemap.Stop();
        spritemap.Play(ANI_ATTACK, true);
    }

    public void PlayAniLiftOff()
    {
        spritemap.Stop();
        spritemap.Play(ANI_LIFTOFF, true);
    }

    /// <summary>
    /// Reloading the fly atlas after the flip makes GetAtlas apply the offset for the new dir. The
    /// call is a no-op when the owl already faces left, and TurnRight is the mirror case.
    /// </summary>
    public void TurnLeft()
    {
        if (dir == 1)
        {
            dir *= -1;            
            spritemap.Initialize(GetAtlas(ATLAS_ID.OWL_FLY));
        }
    }

    public void TurnRight()
    {
        if (dir == -1)
        {
            dir *= -1;
            spritemap.Initialize(GetAtlas(ATLAS_ID.OWL_FLY));
        }
    }

    /// <summary>
    /// The duration is the world x distance divided by flySpeedDiv, at least 1 s. For example,
    /// moving from x 0 to 12 with a divisor of 4 takes 3 s.
    /// </summary>
    public void FlyToX(int gx)
    {
        hasFlightFinished = false;
        float t = Mathf.Max(Mathf.Abs(transform.position.x - gx)/flySpeedDiv, 1f);
        iTween.MoveTo(gameObject, iTween.Hash("x", gx, "time", t, "easetype", "linear","oncomplete","OnFlyFinish","oncompletetarget", gameObject));
    }

    public void FlyToXY(int gx, int gy)
    {
        hasFlightFinished = false;
        Vector3 endpos = new Vector3(gx, gy, transform.position.z);

        // The minimum of 0.1 s keeps a zero-length move from getting zero time.
        float t = Mathf.Max(Vector3.Distance(endpos, transform.position) / flySpeedDiv, 0.1f); 

        iTween.MoveTo(gameObject, iTween.Hash("position", endpos, "time", t, "easetype", "linear", "oncomplete", "OnFlyFinish", "oncompletetarget", gameObject));
    }

    public void FlyTo3D(Vector3 endpos)
    {
        hasFlightFinished = false;
        
        gameObject.SetLayerRecursively(GameManager.layerEnvironment3D);
        

        float t = Mathf.Max(Vector3.Distance(endpos, transform.position) / flySpeedDiv, 0.1f);
        
        iTween.MoveTo(gameObject, iTween.Hash("position", endpos, "time", t, "easetype", "linear", "oncomplete", "OnFlyFinish", "oncompletetarget", gameObject));
    }

    void OnFlyFinish()
    {
        hasFlightFinished = true;
    }

    /// <summary>
    /// Deregisters the owl first, then destroys it after 1 s. The Fly loop may call this again
    /// during that delay.
    /// </summary>
    public void Remove()
    {
        GunUtils.I.animals.Remove(gameObject);
        Destroy(gameObject, 1f);
    }

    /// <summary>
    /// Builds a new random sit sequence of 5 to 9 entries at 0.5 s each. Each slot except the last
    /// has a 20% chance of becoming the pair f, f+w, which uses the next slot as well.
    /// </summary>
    public void PlayAniSit()
    {
        mode = MODE.SIT;

        int n = UnityEngine.Random.Range(5, 10);
        int f = 1;

        int[] indices = new int[n];

        for (int i = 0; i < n; i++)
        {
            if (i < n - 1 && UnityEngine.Random.value > 0.8f)
            {
                indices[i] = f;
                indices[i + 1] = f + w;
                i++;
            }
            else
            {
                indices[i] = f;
            }
        }



        ANI_SIT = spritemap.AddAnim(indices, 0.5f, false);
        spritemap.Stop();
        spritemap.Play(ANI_SIT, true);
    }

    /// <summary>
    /// Owls with dir 1 read from an atlas whose startX is moved by 2 * 64.
    /// </summary>
    public Atlas GetAtlas(ATLAS_ID atlasID)
    {
        Atlas atlas = Atlas.GetAtlas(atlasID);
        
        if (dir == 1)
        {
            atlas.startX += 2 * 64;
        }
        

        return atlas;
    }

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
       
        
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        lastPos = transform.position;
        int f = 1;

        ANI_SIT = spritemap.AddAnim(new int[] { f, f, f, f, f, f, f, f + w, f, f, f, f, f, f, f, f, f, f, f, f }, 0.5f, false);

        f = 2;
        ANI_WATCHLEFT = spritemap.AddAnim(new int[] { f - 1, f, f, f, f, f, f, f + w, f, f, f, f, f, f, f, f, f, f - 1, f - 1, f - 1 }, 0.5f, false);

        f = 3;
        ANI_WATCHRIGHT = spritemap.AddAnim(new int[] { f - 2, f, f, f, f, f, f, f + w, f, f, f, f, f, f, f, f, f, f - 2, f - 2, f - 2 }, 0.5f, false);

        
        f = 5;
        ANI_LIFTOFF = spritemap.AddAnim(new int[] { f, f + 1, f, f + 1 }, 0.1f, true);


        f = 1;
        ANI_FLUTTER = spritemap.AddAnim(new int[] { f, f + 1,f + 1, f + 2, f, f + 1, f + 1, f + 2 }, 0.09f, true);

        f = 4;
        ANI_ATTACK = spritemap.AddAnim(new int[] { f, f}, 0.1f, true);


        if (isFlyMode)
        {
            spritemap.Initialize(GetAtlas(ATLAS_ID.OWL_FLY));
            
            if (flyAutomatic)
            {
                // Before glideStart (25 to 29) the sequence repeats f, f+2, f+1 triples, and after
                // it every entry is f+1. For example, with glideStart 27 the triples start at 0,
                // 3, … 27, and entries 30 to 49 hold f+1.
                int n = 50;
                int glideStart = UnityEngine.Random.Range(25, 30);

                f = 1;
                int[] indices = new int[n];

                for (int i = 0; i < n; i++)
                {
                    if (i > glideStart)
                    {
                        indices[i] = f + 1;
                    }
                    else if (i < n - 2)
                    {
                        indices[i] = f;
                        indices[i + 1] = f + 2;
                        indices[i + 2] = f + 1;
                        i += 2;
                    }
                    else
                    {
                        indices[i] = f + 1;
                    }
                }

                ANI_FLY = spritemap.AddAnim(indices, 0.1f, true);
                spritemap.Play(ANI_FLY, true);
                StartCoroutine("Fly");
            }
            else
            {
                spritemap.Play(ANI_FLUTTER, true);
            }
        }
        else
        {
            Vector3 pos = transform.localPosition;
            pos.y += yOffset * 0.0625f - 0.0625f;

            transform.localPosition = pos;

            spritemap.Initialize(GetAtlas(ATLAS_ID.OWL));
            spritemap.keepCallback = true;
            // From SIT, a 30% draw goes to WATCH_LEFT, then a fresh draw sends half of the rest,
            // about 35%, to WATCH_RIGHT, and the remaining 35% sit again. From either watch mode,
            // 80% return to SIT and 20% repeat the watch.
            spritemap.callback = () =>
            {
                switch (mode)
                {
                    case MODE.SIT:
                        if (UnityEngine.Random.value > 0.7f)
                        {
                            mode = MODE.WATCH_LEFT;
                            spritemap.Play(ANI_WATCHLEFT, true);
                        }
                        else if (UnityEngine.Random.value > 0.5f)
                        {
                            mode = MODE.WATCH_RIGHT;
                            spritemap.Play(ANI_WATCHRIGHT, true);
                        }
                        else
                        {
                            PlayAniSit();
                        }
                        break;
                    case MODE.WATCH_LEFT:
                        if (UnityEngine.Random.value > 0.2f)
                        {
                            mode = MODE.SIT;
                            PlayAniSit();
                        }
                        else
                        {
                            spritemap.Play(ANI_WATCHLEFT, true);
                        }
                        break;
                    case MODE.WATCH_RIGHT:
                        if (UnityEngine.Random.value > 0.2f)
                        {
                            mode = MODE.SIT;
                            PlayAniSit();
                        }
                        else
                        {
                            spritemap.Play(ANI_WATCHRIGHT, true);
                        }
                        break;
                }
            };

            PlayAniSit();

            GunUtils.I.animals.Add(gameObject);

           

            gameObject.ApplyGlobalTint();
            
        }
        // Recorded after the perched y offset, and Fly measures its 60-unit limit from it.
        startPos = transform.position;
       

    }

    /// <summary>
    /// Each step translates by speed, 0.05, along the owl's local right and waits at least 0.01 s,
    /// so the 60-unit limit takes about 1200 steps.
    /// </summary>
    IEnumerator Fly()
    {
        while (true)
        {
            transform.Translate(Vector3.right * speed);

            if (transform.position.x > 60 + startPos.x)
            {
                Remove();
            }


            yield return new WaitForSeconds(0.01f);
        }
    }

}
