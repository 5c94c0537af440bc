using UnityEngine;

/// <summary>
/// Look of a level: gradient background colours, fog and the ambient loop. Theme.themes is indexed
/// by THEME_ID.
/// </summary>
public class Theme {
	
	public static Theme[] themes = CreateThemes();
	
	public Color color1;
	public Color color2;
	public Color fog;
	/// <summary>
	/// 0..1: scaled by 0.01 for RenderSettings.fogDensity; also how strongly clouds and sprites
	/// take the fog colour.
	/// </summary>
	public float fogDensity;
	public string ambientSFX;
	
	public Theme(Color color1, Color color2, Color fog, float fogDensity, string ambientSFX) {
		this.color1 = color1;
		this.color2 = color2;
		this.fog = fog;
		this.fogDensity = fogDensity;
		this.ambientSFX = ambientSFX;
	}
	
	static Theme[] CreateThemes() {
		Theme[] t = new Theme[System.Enum.GetValues(typeof(THEME_ID)).Length];
		t[(int)THEME_ID.Day] = new Theme(new Color(0.36f, 0.62f, 0.91f), new Color(0.80f, 0.91f, 1f), new Color(0.75f, 0.86f, 0.95f), 0.25f, SOUND_ID.Wind);
		t[(int)THEME_ID.Dawn] = new Theme(new Color(0.42f, 0.36f, 0.62f), new Color(0.98f, 0.70f, 0.50f), new Color(0.90f, 0.68f, 0.58f), 0.3f, SOUND_ID.Birds);
		t[(int)THEME_ID.Night] = new Theme(new Color(0.04f, 0.06f, 0.16f), new Color(0.14f, 0.20f, 0.36f), new Color(0.10f, 0.13f, 0.25f), 0.35f, SOUND_ID.DarkForest);
		t[(int)THEME_ID.DeepSpace] = new Theme(new Color(0f, 0f, 0.02f), new Color(0.05f, 0.06f, 0.14f), new Color(0.02f, 0.02f, 0.08f), 0.1f, SOUND_ID.SpaceshipIntro);
		return t;
	}
}
