/*
 * Keyboard and gamepad text menus are built from this base. A subclass fills parallel label and
 * flag tables for one or more menu pages in PrepareMenuData, and the base rebuilds the container's
 * child text objects for the current page whenever the page or the selection changes. Start calls
 * Initialize, which measures the spacing of the child objects placed in the container in the scene
 * and then shows the page that PrepareMenuData returned. LateUpdate reads Action, Up and Down each
 * frame, wraps the selection, and hands Action to ProcessMenuAction. When canBeToggled is set, the
 * Pause input shows or hides the menu and sets the game's pause flag to match.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractMenu : MonoBehaviour {
	
	public enum MenuItemArrange { ABOVE, CENTER, BELLOW };
	/// <summary>
	/// Each menu's own, set by its Initialize.
	/// </summary>
	protected float CONTAINER_Y;
	/// <summary>
	/// Vertical gap between rows, measured in Initialize from the children already in the
	/// container.
	/// </summary>
	protected float MENU_ITEM_DISTANCE;
	public GameObject guiCam;
	public GameObject menuItemPrototype;
	public GameObject container;
	public MenuItemArrange menuItemArrange = MenuItemArrange.CENTER;
	public bool canBeToggled;
	public GameObject menuBg;
	protected bool menuActive = true;
	
	/// <summary>
	/// Row index into menuItems, menuItemsFlags and menuLength.
	/// </summary>
	private int currentMenuIdx;
	/// <summary>
	/// Highlighted column, kept within 0 to menuLength[currentMenuIdx]-1 by the wrap in LateUpdate.
	/// </summary>
	private int currentMenuItemIdx;
	/// <summary>
	/// Count of used entries per page; shorter pages are padded with empty strings, so loops must
	/// use this count and not the array bound.
	/// </summary>
	protected int[] menuLength;
	protected string[,] menuItems;
	/// <summary>
	/// A non-empty flag is shown after the label, separated by ": ".
	/// </summary>
	protected string[,] menuItemsFlags;
	
	protected abstract int PrepareMenuData();
	protected abstract void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx);
	
	protected virtual void Initialize() {
		//get some useful values related to menu items on menu container
		CONTAINER_Y = container.transform.localPosition.y;
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		for (int i=0; i<container.transform.childCount; i++) {
			float y = container.transform.GetChild(i).localPosition.y;
			minY = Mathf.Min(minY, y);
			maxY = Mathf.Max(maxY, y);
		}
		// Example: children at y 0, -30 and -60 span 60 over 2 gaps, giving a spacing of 30.
		MENU_ITEM_DISTANCE = Mathf.Round((maxY - minY) / (container.transform.childCount - 1));
		
		// PrepareMenuData must run before ChangeMenu, because UpdateMenu reads the tables it
		// fills.
		int firstMenu = PrepareMenuData();
		ChangeMenu( firstMenu );
		
		// A toggleable menu is still built first, so it is ready when Pause opens it.
		if (canBeToggled) {
			menuActive = false;
			container.SetActive(false);
			if (menuBg != null) {
				menuBg.SetActive(false);
			}
		}
	}
	
	void Start () {
		Initialize();
	}
	
	protected void UpdateMenu() {
		//destroy menuitems in container
		if (container != null) {
			// Children are gathered into a list before any are destroyed, so the transform's child
			// list is not altered while it is being enumerated.
			List<GameObject> toBeDestroyed = new List<GameObject>();
			foreach (Transform child in container.transform) {
			    toBeDestroyed.Add(child.gameObject);
			}
			toBeDestroyed.ForEach(delegate(GameObject child) {
				Destroy(child);
			});
		}
		
		//prepare new menu items
		int cLength = menuLength[currentMenuIdx];
		for (int j=0; j<cLength; j++) {
			string cItem = menuItems[currentMenuIdx,j];
			string cItemFlag = menuItemsFlags[currentMenuIdx,j];
			
			GameObject o = (GameObject)Instantiate(menuItemPrototype);
		    // The object keeps the bare label as its name; the flag and the markers go only into
		    // the shown text.
		    o.name = cItem;
		    GUIText t = o.GetComponent<GUIText>();
			// Example: "MUSIC" with flag "ON", while selected, is shown as "<MUSIC: ON>".
			if (!cItemFlag.Equals(string.Empty)) {
				cItem = cItem + ": " + cItemFlag;
			}
			if (j == currentMenuItemIdx) {
				cItem = "<" + cItem + ">";
			}
		    t.text = cItem;
		    o.transform.parent = container.transform;
			// Row j sits j spacings below the container origin, so items stack downward.
			o.transform.localPosition = new Vector3(0, -j*MENU_ITEM_DISTANCE, 0);
			o.transform.localScale = Vector3.one;
			
			//hack to let unity recalculate font size based on pixelRect... -.- must be changed when we use resizable menus
			GuiTextHandler textHandler = o.GetComponent<GuiTextHandler>();
			textHandler.RecalculateFontSize(guiCam.camera.pixelRect); //this is cheap, maybe not the best way to handle it
		}
		
		switch (menuItemArrange) {
			case MenuItemArrange.ABOVE:
				container.transform.localPosition = new Vector3(0, CONTAINER_Y + ((cLength * (MENU_ITEM_DISTANCE-1)) - MENU_ITEM_DISTANCE/2), 0);
			break;
			case MenuItemArrange.CENTER:
				// Example: CONTAINER_Y 0, 3 items and spacing 30 give 0 + 45 - 15 = 30, so the
				// rows land at 30, 0 and -30 around the original height.
				container.transform.localPosition = new Vector3(0, CONTAINER_Y + ((cLength * MENU_ITEM_DISTANCE) / 2) - MENU_ITEM_DISTANCE/2, 0);
			break;
			case MenuItemArrange.BELLOW:
				container.transform.localPosition = new Vector3(0, CONTAINER_Y - (MENU_ITEM_DISTANCE/2), 0);
			break;
		}
		
	}
	
	/// <summary>
	/// Changing page always resets the highlight to the first item.
	/// </summary>
	protected void ChangeMenu(int nextMenu) {
		currentMenuIdx = nextMenu;
		currentMenuItemIdx = 0;
		UpdateMenu();
	}
	
	void LateUpdate () {		
		// The Pause check comes before the menuActive gate, so a hidden menu can still be opened.
		if (canBeToggled && InputManager.I.GetInputDown(INPUT.Pause)) {
			Toggle();
		}
		
		if (!menuActive) {
			return;
		}
		
		// Only one of Action, Up and Down is handled per frame, in that order of priority.
		if (InputManager.I.GetInputDown(INPUT.Action)) {
			//space bar
			print("Space down. currentMenuIdx="+currentMenuIdx+", currentMenuItemIdx="+currentMenuItemIdx);
			ProcessMenuAction(currentMenuIdx, currentMenuItemIdx);
			
		} else if (InputManager.I.GetInputDown(INPUT.Up)) {
			//up arrow
			print("up");
			currentMenuItemIdx--;
			if (currentMenuItemIdx < 0) {
				// Example: with 3 items, Up from 0 gives -1, which wraps to 2.
				currentMenuItemIdx += menuLength[currentMenuIdx];
			}
			UpdateMenu();
		} else if (InputManager.I.GetInputDown(INPUT.Down)) {
			//down arrow
			print("down");
			currentMenuItemIdx++;
			if (currentMenuItemIdx >= menuLength[currentMenuIdx]) {
				// Example: with 3 items, Down from 2 gives 3, which wraps to 0.
				currentMenuItemIdx -= menuLength[currentMenuIdx];
			}
			UpdateMenu();
		}
	}
	
	public void Toggle() {
		menuActive = !menuActive;
		container.SetActive(menuActive);
		if (menuBg != null) {
			menuBg.SetActive(menuActive);
		}
		// The game is paused exactly while the menu is shown. Subclasses also call this to close
		// the menu before they change scene.
		GameManager.GM.Pause = menuActive;
	}
}
