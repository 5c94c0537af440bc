/*
 * Title-screen menu with three pages kept in one table: a start page, a main page and an options
 * page. Each page is a row of the 5-wide label and flag arrays, and menuLength says how many
 * entries are used. Labels pass through MsgUtils, and the options flags show the current on/off
 * state or language. ProcessMenuAction moves between pages with ChangeMenu and changes a setting
 * in place by editing its flag and calling UpdateMenu; DoPlay fades out and loads the next scene.
 */
using UnityEngine;

public class TitleScreenMenu : AbstractMenu {
	
	/// <summary>
	/// Page and item constants must match the row and column positions in PrepareMenuData.
	/// </summary>
	private const int SLOT_MENU = 0;
	private const int SLOT_MENU_A = 0;
	private const int SLOT_MENU_B = 1;
	private const int SLOT_MENU_C = 2;
	
	private const int MAIN_MENU = 1;
	private const int MAIN_MENU_PLAY = 0;
	private const int MAIN_MENU_OPTIONS = 1;
	private const int MAIN_MENU_QUIT = 2;
	
	private const int MENU_OPTIONS = 2;
	private const int MENU_OPTIONS_MUSIC = 0;
	private const int MENU_OPTIONS_SOUND = 1;
	private const int MENU_OPTIONS_LANGUAGE = 2;
	private const int MENU_OPTIONS_RESET = 3;
	private const int MENU_OPTIONS_BACK = 4;
	
	protected override int PrepareMenuData() {
		// The start page uses only its first entry, so the "SLOT B" and "SLOT C" entries are never
		// shown.
		this.menuLength = new int[]{1, 3, 5};
		this.menuItems = new string[3,5] { 
			{MsgUtils.I.Msg("PRESS SPACE"), "SLOT B", "SLOT C", string.Empty, string.Empty},
			{MsgUtils.I.Msg("PLAY"), MsgUtils.I.Msg("OPTIONS"), MsgUtils.I.Msg("EXIT"), string.Empty, string.Empty},
			{MsgUtils.I.Msg("MUSIC"), MsgUtils.I.Msg("SOUND"), MsgUtils.I.Msg("LANGUAGE"), MsgUtils.I.Msg("RESET GAME"), MsgUtils.I.Msg("BACK")}
		};
		// Flags read the sound settings at call time, so calling this again refreshes them.
		this.menuItemsFlags = new string[3,5] { 
			{string.Empty, "0%", "0%", string.Empty, string.Empty},
			{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty},
			{SoundManager.SM.MusicOn ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF"), SoundManager.SM.SoundOn ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF"), MsgUtils.I.Msg("LANG"), string.Empty, string.Empty}
		};
		return SLOT_MENU;
	}
	
	void DoPlay() {
		// Menu input is switched off so no second choice can be made during the fade. Demo mode
		// saves a fixed map as current and loads the game scene; otherwise the world map loads.
		menuActive = false;
		SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0, 0.5f);
		if (GameManager.GM.Demo) {
			GameManager.I.currentMap = MAP_ID.SPACE_SHIP;
			SaveGame.I.SaveCurrentMap();
			CameraFade.StartAlphaFade(Color.black, false, 2f, 0, () => { 
				Application.LoadLevel("GameScene");
			});
		} else {
			CameraFade.StartAlphaFade(Color.black, false, 2f, 0, () => { 
				Application.LoadLevel("WorldmapScene");
			});
		}
	}
	
	protected override void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx) {
		switch (currentMenuIdx) {
			
			case MAIN_MENU:
				switch (currentMenuItemIdx) {
					case MAIN_MENU_PLAY:
						DoPlay();
						break;
					case MAIN_MENU_OPTIONS:
						ChangeMenu(MENU_OPTIONS);
						break;
					case MAIN_MENU_QUIT:
						Application.Quit();
						break;
				}
			break;
			case SLOT_MENU:
				// Only index 0 is reachable on this page. In demo mode the save is reset and play
				// starts from its last map.
				if (currentMenuItemIdx >= 0 && currentMenuItemIdx < SaveGame.MAX_SAVE_DATA) {
					if (GameManager.GM.Demo) {
						SaveGame.SG.Reset();
						GameManager.GM.currentMap = SaveGame.SG.GetSaveGame().lastMap;
						DoPlay();
					} else {
						//before doing something, update the main menu labels (not dynamically)
						this.PrepareMenuData();
						ChangeMenu(MAIN_MENU);
					}
				}
				break;
			case MENU_OPTIONS:
				switch (currentMenuItemIdx) {
					case MENU_OPTIONS_MUSIC:
						SoundManager.SM.MusicOn = !SoundManager.SM.MusicOn;
						menuItemsFlags[MENU_OPTIONS, MENU_OPTIONS_MUSIC] = (SoundManager.SM.MusicOn) ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF");
						UpdateMenu();
					break;
					case MENU_OPTIONS_SOUND:
						SoundManager.SM.SoundOn = !SoundManager.SM.SoundOn;
						menuItemsFlags[MENU_OPTIONS, MENU_OPTIONS_SOUND] = (SoundManager.SM.SoundOn) ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF");
						UpdateMenu();
					break;
					case MENU_OPTIONS_LANGUAGE:
						// The LANG_NEXT message supplies the language to store; after saving, the
						// tables are rebuilt and redrawn.
						string curLang = MsgUtils.I.Msg("LANG_NEXT");
						//change save
						SaveGame.SG.GetSaveGame().language = curLang;
						SaveGame.SG.Save();
						this.PrepareMenuData();
						UpdateMenu();
					break;
					case MENU_OPTIONS_RESET:
						// The tables are rebuilt without a redraw, so the new data shows on the
						// next Up, Down or page change.
						SaveGame.SG.Reset();
						this.PrepareMenuData();
					break;
					case MENU_OPTIONS_BACK:
						ChangeMenu(MAIN_MENU);
					break;
				}
			break;
		}
	}
}
