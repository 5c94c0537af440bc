/*
 * Single-page pause menu for a level, opened and closed by the Pause input through the base class.
 * In demo mode it offers three items; otherwise it offers four, adding a route to the title scene.
 * ProcessMenuAction maps the selected index to continuing, fading to another scene, or quitting.
 */
using UnityEngine;

public class IngameMenu : AbstractMenu {
	
	private const int MENU = 0;
	private const int MENU_ITEM0 = 0;
	private const int MENU_ITEM1 = 1;
	private const int MENU_ITEM2 = 2;
	private const int MENU_ITEM3 = 3;

	/// <summary>
	/// The item count depends on the Demo flag, and the item order must match the MENU_ITEM
	/// constants used in the matching branch of ProcessMenuAction.
	/// </summary>
	protected override int PrepareMenuData() {
		if (GameManager.I.Demo) {
			this.menuLength = new int[]{3};
				this.menuItems = new string[,] { {"CONTINUE","WORLDMAP","QUIT" }};
				this.menuItemsFlags = new string[,]{ { string.Empty, string.Empty, string.Empty} };
		} else {
			this.menuLength = new int[]{4};
				this.menuItems = new string[,] { {"CONTINUE","WORLD MAP","MAIN MENU","QUIT" }};
				this.menuItemsFlags = new string[,]{ { string.Empty, string.Empty, string.Empty, string.Empty} };
		}
		return MENU;
	}
	
	protected override void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx) {
		switch (currentMenuIdx) {
			case MENU:
				if (GameManager.GM.Demo) {
					switch (currentMenuItemIdx) {
						case MENU_ITEM0:
							print("CONTINUE");
							Toggle();
						break;
						case MENU_ITEM1:
							print ("CRASH!");
							// Sets the world map's intro-flight flag and fades out the music and
							// two clips. It starts a fade to black whose callback loads the world
							// map, then closes the menu, which unpauses the game.
							Worldmap.showIntroFly = true;
							SoundManager.SM.FadeOutMusic();
							SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.SpaceshipIntro), 0, 8);
							SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0, 8);
							CameraFade.StartAlphaFade(Color.black, false, 2f, 0, () => { 
								Application.LoadLevel("WorldmapScene");
							});				
							Toggle();
						break;
						case MENU_ITEM2:
							print("QUIT");
							Application.Quit();
						break;
					}
				} else {
					switch (currentMenuItemIdx) {
						case MENU_ITEM0:
							// Toggle unpauses the game before the fade begins.
							Toggle();
						break;
						case MENU_ITEM1:
							Toggle();
							SoundManager.SM.FadeOutMusic();
							CameraFade.StartAlphaFade(Color.black, false, 1f, 0, () => { 
								Application.LoadLevel ("WorldmapScene");
							});
						break;
						case MENU_ITEM2:
							Toggle();
							SoundManager.SM.FadeOutMusic();
							CameraFade.StartAlphaFade(Color.black, false, 1f, 0, () => { 
								// The scene loads only when the fade's completion callback runs.
								Application.LoadLevel ("TitleMenu");
							});
						break;
						case MENU_ITEM3:
							Application.Quit();
						break;
					}
				}
			break;
		}
	}
}
