/*
 * An icon in an item bar, drawn either as a single item sprite or as a small block shape built
 * from mini-block children with shadows. ItemBar creates it and calls InitItem or InitBlock. The
 * bar then places it with SetPos or flies it in with FlyTo or FlyDirectTo, whose tween completion
 * calls the bar's FlyIsFinished. Hide and Show toggle its renderers.
 */
using UnityEngine;

public class ItemBarBlock : MonoBehaviour
{
	public Spritemap spritemap;
	
	public BLOCK_TYPE type;
	public int tileID = 1;
	public int[][] shape = new int[][]{new int[]{1}};
	public bool isItem;
	public bool inItembar;
	
	public static float BOX_SIZE = 6f;

	//INIT
	void Awake ()
	{
		this.spritemap = gameObject.GetComponent<Spritemap>();
	}
	
	// Use this for initialization
	void Start ()
	{
		this.spritemap.SetFrameNum(this.tileID);
		
		Vector3 v = transform.position;
		v.z = -0.0003f;
		transform.position = v;
	}
	
	//FUNCTIONS
	public void Hide()
	{
		if (this.isItem)
		{
			this.renderer.enabled = false;
		}
		else
		{
			// Each child is a mini block whose first child is its shadow, so both renderers are
			// switched.
			for (int i = transform.childCount - 1; i >= 0; --i)
		    {
			    transform.GetChild(i).gameObject.renderer.enabled = false;
				transform.GetChild(i).transform.GetChild(0).gameObject.renderer.enabled = false;
		    }
		}
	}
	
	public void Show()
	{
		if (this.isItem)
		{
			this.renderer.enabled = true;
		}
		else
		{
			for (int i = transform.childCount - 1; i >= 0; --i)
		    {
			    transform.GetChild(i).gameObject.renderer.enabled = true;
				transform.GetChild(i).transform.GetChild(0).gameObject.renderer.enabled = true;
		    }
		}		
	}
	
	public void InitItem(int tileID)
	{
		this.tileID = tileID;
		
		this.type = BLOCK_TYPE.ITEM;
		this.isItem = true;
		
		this.spritemap.Initialize(ATLAS_ID.ITEMS);	
	}
	
	public void InitBlock(BLOCK_TYPE type, int tileID, int[][] shape)
	{
		this.type = type;
		this.tileID = tileID;
		this.shape = shape;
		
		this.spritemap.Initialize(ATLAS_ID.TERRAIN_MINI);
		
		// A block shows only through its mini-block children, so its own sprite is hidden.
		this.renderer.enabled = false;
	
		// Centres the cells on the origin: with 3 rows, startX = -9 + 3 = -6, which places them at
		// -6, 0 and 6.
		float startX = -shape.Length*BOX_SIZE/2 + BOX_SIZE/2;
		float startY = -shape[0].Length*BOX_SIZE/2 + BOX_SIZE/2;
		
		int val = 0;
		float a = 0f;
		
		shape = TerrainBlock.CalculateVariationAndShade(shape, tileID);
		
		for (int i=0; i<shape.Length; i++)
		{
		    for (int j=0; j<shape[0].Length; j++)
		    {
		        // Cells of 1 or more are filled; each encodes a variation, which is added to
		        // tileID to pick the frame.
		        if (shape[i][j] >= 1)
		        {
					val = DropBlock.GetVariationFromShape(shape[i][j]);
					a = DropBlock.GetShadeFromShape(shape[i][j]);
						
		            GameObject obj = Instantiate(Resources.Load("MiniBlock")) as GameObject;
		            obj.transform.parent = transform;
		            Spritemap s = obj.GetComponent<Spritemap>();
		            s.Initialize(ATLAS_ID.TERRAIN_MINI);
		
		            s.SetFrameNum(tileID + val);
		
		            obj.transform.localPosition = new Vector3(
																i*BOX_SIZE + startX,
																j*BOX_SIZE + startY,
																0f);
					
					// Cloned before it has any children, so the shadow is a single sprite. It sits
					// 1.5 units lower, just behind, in 40% black.
					GameObject obj2 = Instantiate(obj) as GameObject;
					obj2.transform.parent = obj.transform;
					obj2.transform.localPosition = new Vector3(0f, -1.5f, 0.0001f);
					Block.Colorize(obj2, new Color(0f, 0f, 0f, 0.4f));
					
		        }
		    }
		}
	}
	
	public void SetPos(float x)
	{
		this.transform.localPosition = new Vector3(x, 0f, -0.002f);
	}
	
	public void FlyTo(GameObject item, ItemBar itemBar, Vector3 targetPos)
	{
		// Maps the source object from the main camera through screen space onto the camera named
		// "GUICamera 2", then into the bar's local space, so the flight starts where the object
		// appears on screen.
		Vector3 v = Camera.main.camera.WorldToScreenPoint(item.transform.position);
		Vector3 v2 = GameObject.Find("GUICamera 2").camera.ScreenToWorldPoint(v);
		Vector3 v3 = itemBar.transform.InverseTransformPoint(v2);
		
		Vector3 currentPos = transform.localPosition;
		currentPos.x = v3.x;
		currentPos.y = v3.y;
		
		transform.localPosition = currentPos;
		
		// Duration grows with horizontal distance plus current height: starting at x 300, y 100
		// with target x 120 gives (180 + 100) / 1000 = 0.28 seconds.
		float time = (Mathf.Abs(currentPos.x - targetPos.x) + Mathf.Abs(currentPos.y)) / 1000f;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "time", time, "easetype", "easeInQuad", "oncomplete", "FlyIsFinished", "oncompletetarget", itemBar.gameObject, "oncompleteparams", this, "isLocal", true));
		
		// FlyIsFinished removes it again when the tween completes.
		ItemBar.objectsToWait.Add(gameObject);
	}
	
	public void FlyDirectTo(ItemBar itemBar, Vector3 targetPos)
	{	
		Vector3 currentPos = transform.localPosition;
		
		// Same rule at a slower rate: 280 units take 280 / 640 = 0.4375 seconds.
		float time = (Mathf.Abs(currentPos.x - targetPos.x) + Mathf.Abs(currentPos.y)) / 640f;

		iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "time", time, "easetype", "easeInQuad", "oncomplete", "FlyIsFinished", "oncompletetarget", itemBar.gameObject, "oncompleteparams", this, "isLocal", true));
		
		ItemBar.objectsToWait.Add(gameObject);
	}
}
