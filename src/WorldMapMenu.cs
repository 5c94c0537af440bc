/*
 * Pause menu on the world map with three items. Continue closes it through Toggle, main menu
 * closes it and fades to the title scene, and quit exits the application.
 */
using UnityEngine;

public class WorldMapMenu : AbstractMenu {
	
	private const int MENU = 0;
	private const int MENU_CONTINUE = 0;
	private const int MENU_TITLE = 1;
	private const int MENU_QUIT = 2;

	/// <summary>
	/// One page at index 0; the item order must match the MENU_ constants.
	/// </summary>
	protected override int PrepareMenuData() {
		this.menuLength = new int[]{3};
			this.menuItems = new string[,] { {"CONTINUE","MAIN MENU","QUIT" }};
			this.menuItemsFlags = new string[,]{ { string.Empty, string.Empty, string.Empty} };
		return MENU;
	}
	
	protected override void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx) {
		switch (currentMenuIdx) {
			case MENU:
				switch (currentMenuItemIdx) {
					case MENU_CONTINUE:
						Toggle();
					break;
					case MENU_TITLE:
						// Toggle first unpauses the game; the title scene loads only in the fade's
						// callback.
						Toggle();
						CameraFade.StartAlphaFade(Color.black, false, 1f, 0, () => { 
							Application.LoadLevel ("TitleMenu");
						});
					break;
					case MENU_QUIT:
						Application.Quit();
					break;
				}
			break;
		}
	}
}
