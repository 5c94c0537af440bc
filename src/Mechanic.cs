/*
 * Adds two decoration sprites, tools and a gripper, to a Gunchar's body in Start, and loops a
 * gripper animation on them.
 */
using UnityEngine;

public class Mechanic : MonoBehaviour
{
    private int GRIPPER_FRAME = 42;

    public Block b;
    public Gunchar g;

    private GunDeco tools;
    private GunDeco gripper;

    int ANI_GRIPPER;

    /// <summary>
    /// gripper exists only after Start has run.
    /// </summary>
    public void PlayAniGripper()
    {
        gripper.s.Play(ANI_GRIPPER, true);
    }

    void Awake()
    {
        b = GetComponent<Block>();
        g = GetComponent<Gunchar>();
    }

	// Use this for initialization
	void Start () 
    {
        tools = GunDeco.Create(g.body.gameObject);
        tools.Init(g.GetAtlas(ATLAS_ID.MECHANIC), 41);
        tools.transform.localPosition = new Vector3(-0.3153534F, 0.3761902F, 0.001f);

        gripper = GunDeco.Create(g.body.gameObject);
        gripper.Init(g.GetAtlas(ATLAS_ID.MECHANIC), GRIPPER_FRAME);
        gripper.transform.localPosition = new Vector3(0.1972828F, 0.3761902F, 0.001f);

        int f = GRIPPER_FRAME;        
        // Twenty entries at 0.3 s make a 6 s cycle: the gripper holds its base frame for the first
        // 3 s, then steps through the next three frames and back.
        ANI_GRIPPER = gripper.s.AddAnim(new int[] {f,f,f,f,f,f,f,f,f,f, f+1, f+2, f+2, f+3, f+2, f+3, f+2, f+2,f+1,f}, 0.3f,true);
        gripper.s.Play(ANI_GRIPPER, true);

        
        
	}	
}
