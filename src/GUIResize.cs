using UnityEngine;

public class GUIResize : MonoBehaviour {
    
	// HUD-like box, centered, displaying the text "Hello World!"
 
    private static float native_width = 1920.0f;
    private static float native_height = 1080.0f;
 
	/// <summary>
	/// Draws in 1920x1080 coordinates and scales them to the current screen, so the box stays
	/// centred at any resolution.
	/// </summary>
	void OnGUI() {
		
		//scale the GUI relative to the native resolution
        float ratioX = Screen.width / native_width;
        float ratioY = Screen.height / native_height;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), 
			Quaternion.identity, 
			new Vector3(ratioX,ratioY,1));
	
		
		GUI.Box(new Rect(810,490,300,100), "Hello World!");
    }
}
