using UnityEngine;

public class GuiCamera : MonoBehaviour 
{
	public static int guiLayer = 10;
	
	void Awake()
	{
		// Layer masks are 32 bits, so a layer must be within 0..31.
		guiLayer = Mathf.Clamp(guiLayer, 0, 31);
		// The main camera leaves out the GUI layer. The new camera draws only that layer, on top,
		// because its depth is higher, and clears only depth so the scene stays visible below.
		camera.cullingMask &= ~(1 << guiLayer);
		
		Camera guiCamera = new GameObject("GUICam", typeof(Camera)).camera;
		guiCamera.depth = camera.depth + 1f;
		guiCamera.cullingMask = 1 << guiLayer;
		guiCamera.clearFlags = CameraClearFlags.Depth;
	}
}
