/*
 * Manages two on-screen bars of item and block icons: an inventory queue and a fixed-slot safe,
 * each storing itself in a static field according to its itemBarType. Items enter the inventory
 * either placed at once through Init or appended to data and flown in by ItemBarBlock, whose tween
 * calls back FlyIsFinished to update visibility and spawn a fade. GetNext takes the front entry
 * and slides the rest along. The safe holds ItemBarBlocks in safeData by slot, fills them from the
 * current drop block or the save game, and hands them to the inventory on request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemBar : MonoBehaviour
{
	//STATIC VARS
	public static ItemBar INVENTAR;
	/// <summary>
	/// Awake sets this for the bar whose itemBarType is SAFE; the other bar goes into INVENTAR.
	/// </summary>
	public static ItemBar SAFE;
	/// <summary>
	/// Number of visible inventory slots; entries beyond it are hidden and counted in ItemBarText.
	/// It is also the length of safeData.
	/// </summary>
	public static int MAX_SLOTS = 10;
	public static int MAX_TOTAL_SLOTS = 20;
		
	public enum SIZE
	{
		NORMAL,
		MEDIUM,
		BIG
	}
	public SIZE size = SIZE.NORMAL;
	
	public enum ItemBarType
	{
		SAFE,
		INVENTAR
	}
	
	//HIDE & SHOW
	public static float YPOS = 205f;
	public static float YPOS_OFF = 264f;
	
	/// <summary>
	/// Holds the GameObjects still flying into a bar: FlyTo and FlyDirectTo add them, and
	/// FlyIsFinished removes them. Each bar's Start replaces the list with a new one.
	/// </summary>
	public static List<GameObject> objectsToWait;
	
	//FUNCTIONS
	public static void ActivateItembars()
	{
		// With DontRequireReceiver, a tagged object that lacks AniIn is skipped without an error.
		GameObject[] b = GameObject.FindGameObjectsWithTag("GUIOverlay");
		for (int i=0; i<b.Length; i++)
		{
			b[i].SendMessage("AniIn", SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	
	public static void DeactivateItembars()
	{
		GameObject[] b = GameObject.FindGameObjectsWithTag("GUIOverlay");
		for (int i=0; i<b.Length; i++)
		{
			b[i].SendMessage("AniOut", SendMessageOptions.DontRequireReceiver);
		}	
	}
	public static void DeactivateItembarsQuick()
	{
		GameObject[] b = GameObject.FindGameObjectsWithTag("GUIOverlay");
		for (int i=0; i<b.Length; i++)
		{
			b[i].SendMessage("AniOutQuick", SendMessageOptions.DontRequireReceiver);
		}	
	}
		
	/// <summary>
	/// A slot is blocksize plus offset wide, 27 units, as GetSlotPos uses it.
	/// </summary>
	float offset = 3f;
	float blocksize = 24f;
	
	float blockItemZ = -0.002f;
	/// <summary>
	/// Left edge of the slot row. An inventory block placed to the left of it is hidden.
	/// </summary>
	float itemBaseX = -123f;
	float itemBaseY;
	
	//SAFE
	public ItemBarBlock[] safeData = new ItemBarBlock[ItemBar.MAX_SLOTS];
	public static bool safeIsLocked = false;
	
	Spritemap safeNumbers;
	
	public List<ItemBarBlock> data;
	public ItemBarType itemBarType;
	
	//ANI
	void Awake ()
	{
		if (itemBarType == ItemBarType.INVENTAR)
		{
			INVENTAR = this;
		}
		else
		{
			SAFE = this;	
		}
		
		Spritemap s = GetComponent<Spritemap>();
		s.Initialize(ATLAS_ID.ITEMBAR);
		s.SetFrameNum(2);
		
		// SAFE was assigned just above, so only the safe bar gets the number overlay.
		if (this == SAFE)
		{
			GameObject safenum = transform.FindChild("ItemBarSafeNum").gameObject;
			this.safeNumbers = safenum.GetComponent<Spritemap>();
			this.safeNumbers.Initialize(ATLAS_ID.ITEMBAR);
			this.safeNumbers.SetFrameNum(1);
		}
		
		if (Application.loadedLevelName == "GameScene")
		{
			Vector3 v = transform.position;
			v.y = 262f;
			transform.position = v;
		}
		
		// Creates the empty data list that the add methods append to.
		Reset ();	
	}
	
	
	//	 Use this for initialization
	void Start () 
	{
		// A 16:9 ratio selects the big size and 16:10 the medium one; with any other ratio the
		// inspector value stays.
		if (GameManager.I.ratio == RATIO.R_16x9)
		{
			this.size = ItemBar.SIZE.BIG;
		}
		else if (GameManager.I.ratio == RATIO.R_16x10)
		{
			this.size = ItemBar.SIZE.MEDIUM;	
		}
		
		if (this.size == ItemBar.SIZE.BIG)
		{
			transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
		}
		
		
		Vector3 v = transform.position;
		
		// On big screens the bars move out to x = ±221, except the safe on the world map.
		if (this.size == ItemBar.SIZE.BIG)
		{
			if (SAFE == this)
			{
				if (Application.loadedLevelName != "WorldmapScene")
				{
					v.x = 221f;
				}
			}
			else
			{
				v.x = -221f;
			}
		}
		
		transform.position = v;
		
		objectsToWait = new List<GameObject>();
		
		// While the world map is initializing, the bar and its safe number start out hidden.
		if (GameManager.GM.state == GAME_STATE.WORLDMAP_INIT)
		{
			this.renderer.enabled = false;
			GameObject safenum = transform.FindChild("ItemBarSafeNum").gameObject;
			safenum.renderer.enabled = false;
		}
	}
	
	public void AniIn()
	{
		// A locked safe stays where it is; the inventory always moves.
		if (SAFE != this || (SAFE == this && !safeIsLocked))
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", ItemBar.YPOS, "time", 1f, "easetype", "easeOutQuad"));
		}
	}
	
	public void AniOut()
	{
		if (SAFE != this || (SAFE == this && !safeIsLocked))
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", ItemBar.YPOS_OFF, "time", 1f, "easetype", "easeOutQuad"));	
		}
	}
	
	public void AniOutQuick()
	{
		// Same target as AniOut, but almost instant and without the lock check.
		iTween.MoveTo(gameObject, iTween.Hash("y", ItemBar.YPOS_OFF, "time", 0.001f, "easetype", "easeOutQuad"));	
	}
	
	public void Reset()
	{
		this.data = new List<ItemBarBlock>();
	}
	
	public bool IsEmpty()
	{
		return this.data.Count == 0;
	}
	
	
	/// <summary>
	/// Returns and removes the front of the queue, or null when it is empty; the remaining entries
	/// then tween one slot over.
	/// </summary>
	public ItemBarBlock GetNext()
	{
		if (this.data.Count > 0)
		{
			ItemBarBlock block = this.data[0];
			this.data.Remove(block);
			
			this.UpdateItemPos();
			
			return block;
		}
		else
		{
			return null;
		}
	}
	
	public void AddItem(int tileID, bool first = false)
	{
		GameObject obj = Instantiate(Resources.Load("ItemBarBlock")) as GameObject;
		obj.transform.parent = transform;
		
		ItemBarBlock b = obj.GetComponent<ItemBarBlock>();
		b.InitItem(tileID);
		
		Init(b, first);
	}
	
	public void AddItemWithAni(int tileID, GameObject item)
	{
		GameObject obj = Instantiate(Resources.Load("ItemBarBlock")) as GameObject;
		obj.transform.parent = transform;
		
		ItemBarBlock b = obj.GetComponent<ItemBarBlock>();
		b.InitItem(tileID);
		
		this.InitWithAni(b);
		
	    // InitWithAni has just appended b, so Count - 1 is b's own slot.
	    b.FlyTo(item, this, new Vector3(this.GetSlotPos(this.data.Count - 1), this.itemBaseY, this.blockItemZ));
	}
	
	public void AddItemBarBlockWithAni(ItemBarBlock b, GameObject item)
	{
		// Assigning a parent keeps the world position, so FlyDirectTo starts from the block's
		// place in the safe, expressed in this bar's space.
		b.transform.parent = transform;
		
		this.InitWithAni(b);
		
	    b.FlyDirectTo(this, new Vector3(this.GetSlotPos(this.data.Count - 1), this.itemBaseY, this.blockItemZ));
	}
	
	public void AddBlock(BLOCK_TYPE type, int tileID, int[][] shape)
	{
		GameObject obj = Instantiate(Resources.Load("ItemBarBlock")) as GameObject;
		obj.transform.parent = transform;
		
		ItemBarBlock b = obj.GetComponent<ItemBarBlock>();
		// Marked as already in the bar, so a later FlyIsFinished spawns no fade for it.
		b.inItembar = true;
		b.InitBlock(type, tileID, shape);
	
		Init(b, false);
	}
	
	public void AddBlockWithAni(BLOCK_TYPE type, int tileID, int[][] shape, GameObject item)
	{
		GameObject obj = Instantiate(Resources.Load("ItemBarBlock")) as GameObject;
		obj.transform.parent = transform;
		
		ItemBarBlock b = obj.GetComponent<ItemBarBlock>();
		b.InitBlock(type, tileID, shape);
		
		this.InitWithAni(b);
		
	    b.FlyTo(item, this, new Vector3(this.GetSlotPos(this.data.Count - 1), this.itemBaseY, this.blockItemZ));
	}
	
	public void Init(ItemBarBlock b, bool first = false)
	{
		if (this.size  == ItemBar.SIZE.BIG)
		{
			b.transform.localScale = Vector3.one;
		}
		
		// With first set, the block takes slot 0, and UpdateItemPos tweens every entry so the
		// older ones shift one slot further.
		if (first)
		{
			this.data.Insert(0, b);
			this.SetPos(b, 0);
			
			this.UpdateItemPos();
		}
		else
		{
			this.data.Add(b);
			this.SetPos(b, this.data.Count - 1);
		}
		
		UpdateItemVisibility(b);
		UpdateInvisibleItems();
	}
	
	/// <summary>
	/// Appends without placing the block. The caller's flight moves it, and FlyIsFinished then
	/// updates visibility and the hidden count.
	/// </summary>
	public void InitWithAni(ItemBarBlock b)
	{
		if (this.size  == ItemBar.SIZE.BIG)
		{
			b.transform.localScale = Vector3.one;
		}
		
		this.data.Add(b);
	}
	
	void SetPos(ItemBarBlock b, int pos)
	{
		b.SetPos(GetSlotPos(pos));
		
		UpdateItemVisibility(b);
	}
	
	
	/// <summary>
	/// iTween calls this when FlyTo, FlyDirectTo or MoveToPos completes, passing the moved block.
	/// </summary>
	public void FlyIsFinished(ItemBarBlock item)
	{
		ItemBar.objectsToWait.Remove(item.gameObject);
			
		if (this == ItemBar.INVENTAR)
		{
			UpdateItemVisibility(item);	
			UpdateInvisibleItems();
		}
		else if (this == ItemBar.SAFE)
		{
		}
		
		this.ShowFade(item);
	}
	
	void ShowFade(ItemBarBlock item)
	{
		// The flag limits the fade to a block's first arrival, until inItembar is cleared again.
		if (!item.inItembar)
		{
			GameObject itemFade = Instantiate(Resources.Load("ItemFade")) as GameObject;
			itemFade.transform.parent = transform;
			
			Vector3 v = item.transform.localPosition;
			v.z = -0.001f;
			itemFade.transform.localPosition = v;
			
			item.inItembar = true;
			
			if (this.size == ItemBar.SIZE.BIG)
			{
				itemFade.transform.localScale = Vector3.one;	
			}
		}
	}
	
	void UpdateItemVisibility(ItemBarBlock item)
	{
		if (item.transform.localPosition.x < this.itemBaseX)
		{
			item.Hide();
		}
		else
		{
			item.Show();
		}
	}
	
	void UpdateInvisibleItems()
	{
		if (ItemBarText.I != null)
		{
			// Example: 13 entries with 10 slots show "3"; 10 or fewer clear the text.
			int hiddenCount = this.data.Count - ItemBar.MAX_SLOTS;
			if (hiddenCount <= 0)
			{
				ItemBarText.I.Show("");
			}
			else
			{
				ItemBarText.I.Show(hiddenCount.ToString());
			}
		}
	}
	
	void MoveToPos(ItemBarBlock b, int pos)
	{
	    Vector3 newBase = b.gameObject.transform.localPosition;
	    newBase.x = GetSlotPos(pos);
		
	    // On completion, FlyIsFinished gets b, which refreshes its visibility and may add a fade.
	    iTween.MoveTo(b.gameObject, iTween.Hash("position", newBase, "islocal", true, "time", 0.5f, "oncomplete", "FlyIsFinished", "oncompletetarget", gameObject, "oncompleteparams", b));
	}
	
	void UpdateItemPos()
	{
		for (int i=0; i<this.data.Count; i++)
		{
			MoveToPos(this.data[i], i);
		}
		
		UpdateInvisibleItems();
	}
	
	//#### SAFE ####
	public void ShowSafe()
	{
		this.RestoreSafe();
		
		this.renderer.enabled = true;
		// The safe starts fully transparent and 1 unit low; the 2-second rise and the FadeIn
		// coroutine run together.
		Block.Colorize(this.gameObject, new Color(1f, 1f, 1f, 0f));
		
		float resize = 1f;
		Vector3 v = transform.position;
		v.y -= resize;
		transform.position = v;
		
		iTween.MoveBy(this.gameObject, new Vector3(0f, resize, 0f), 2f);
		
		this.StartCoroutine("FadeIn");
	}
	
	public IEnumerator FadeIn()
	{
	    float t = 0.0f;
	    while (t <= 1.0)
		{
	        // Dividing by 2 makes alpha reach 1 after about two seconds.
	        t += Time.deltaTime/2;
			
	        Block.Colorize(this.gameObject, new Color(1f, 1f, 1f, t));
			
	        yield return null;
	    }
	}
	
	public void LockSafe()
	{
		// Only hides the slot numbers. safeIsLocked is a separate static, read by AniIn, AniOut
		// and SafeCurrentBlock.
		this.safeNumbers.renderer.enabled = false;
	}
	
	public void UnlockSafe()
	{
		this.safeNumbers.renderer.enabled = true;
	}
	
	
	public void SafeCurrentBlock()
	{
		if (!safeIsLocked)
		{
			int freeSlot = this.GetFreeSafeSlot();
			
			// Needs a current drop block and a free slot; a full safe gives -1, and nothing
			// happens.
			if (BlockField.currentBlock != null && freeSlot > -1)
			{
				DropBlock dropBlock = BlockField.currentBlock;
				
				SafeObject o = new SafeObject(dropBlock.type, dropBlock.tileID, dropBlock.orgShape);
				
				if (!dropBlock.secured)
				{
					BlockField.I.waitingForSecureInsertion = false;
				}
				
				ItemBarBlock ibb = this.CreateItemBlock(o);
				// The icon flies from the drop block's position to the free slot. FlyTo reads that
				// position here, before the drop block is removed.
				ibb.FlyTo(dropBlock.gameObject, this, new Vector3(this.GetSlotPos(freeSlot), this.itemBaseY, this.blockItemZ));
				
				BlockField.I.RemoveDropBlock();	
				GameSim.I.BlockIsFinish();
				GunUtils.I.ResetTempPush();
				
				// The slot is taken at once, before the flight ends, so the next call picks
				// another slot.
				this.safeData[freeSlot] = ibb;
				
				if (this.size == ItemBar.SIZE.BIG)
				{
					ibb.transform.localScale = Vector3.one;
				}
				
				SoundManager.I.PlaySound(SOUND_ID.RotateBack, SOUND_ID.RotateBack_vol);
			}
		}
	}
	
	
	public void MoveIntoInventar(int num)
	{
		// num is 1-based: num 1 takes safeData[0]. An empty slot does nothing.
		if (safeData[num - 1] != null)
		{
			GameSim.I.CanSwitchToBlockMode();
			
			ItemBarBlock ibb = safeData[num - 1];
			// Cleared so that the fade plays again when the block lands in the inventory.
			ibb.inItembar = false;
			
			INVENTAR.AddItemBarBlockWithAni(ibb, ibb.gameObject);
			
			safeData[num-1] = null;
			
			SoundManager.I.PlaySound(SOUND_ID.RotateBack, SOUND_ID.RotateBack_vol);
		}
	}
	
	public void RestoreSafe()
	{
		SafeObject[] safe = SaveGame.SG.GetSafe();
		
		for (int i=0; i<safeData.Length; i++)
		{
			// A null or EMPTY entry leaves its slot as it is.
			if (safe[i] != null && safe[i].type != BLOCK_TYPE.EMPTY)
			{
				ItemBarBlock ibb = CreateItemBlock(safe[i]);
				
				safeData[i] = ibb;
				ibb.SetPos(this.GetSlotPos(i));
			}
		}
	}
	
	ItemBarBlock CreateItemBlock(SafeObject s)
	{
		
		GameObject obj = Instantiate(Resources.Load("ItemBarBlock")) as GameObject;
		obj.transform.parent = transform;
		
		ItemBarBlock b = obj.GetComponent<ItemBarBlock>();
		
		if (s.type == BLOCK_TYPE.ITEM)
		{
			b.InitItem(s.tileID);
		}
		else if (s.type == BlockLevel.GetTypeInfo(138).type && s.tileID == 138)
		{
			b.InitItem(4);
		}
		else if (s.type == BlockLevel.GetTypeInfo(15).type && s.tileID == 15)
		{
			b.InitItem(6);
		}
		else
		{
			b.InitBlock(s.type, s.tileID, s.shape);
		}
		
		return b;
	}
	
	int GetFreeSafeSlot()
	{
		// Returns the lowest empty slot index, or -1 when every slot is taken.
		for (int i=0; i<safeData.Length; i++)
		{
			if (safeData[i] == null)
			{
				return i;
			}
		}
		return -1;
	}
	
	public bool IsSafeEmpty()
	{
		for (int i=0; i<safeData.Length; i++)
		{
			if (safeData[i] != null)
			{
				return false;
			}
		}
		return true;
	}
	
	float GetSlotPos(int pos)
	{
		if (this.itemBarType == ItemBarType.SAFE)
		{
			// Safe slots run left to right: slot 0 at -123 and slot 9 at -123 + 9 × 27 = 120.
			return this.itemBaseX + pos * (this.blocksize + this.offset);
		}
		else
		{
			// Inventory slots run right to left: slot 0 at 120, slot 9 at -123, and slot 10 at
			// -150, left of itemBaseX, so it is hidden.
			return this.itemBaseX + (ItemBar.MAX_SLOTS - pos - 1) * (this.blocksize + this.offset);
		}
	}
}
