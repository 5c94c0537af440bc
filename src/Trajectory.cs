/*
 * Simulates a shot from this object's position step by step, using bullet gravity and the fixed
 * timestep. It places dotted marker objects along the path and returns the grid cell of the first
 * block hit. Markers are kept in pixel and reused between calls, surplus ones are destroyed at the
 * end of each draw, and Remove only hides them. While the static locked flag is set, Draw changes
 * nothing and returns zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Trajectory : MonoBehaviour {
	
	public static bool locked;
	public static float delta = 0.022f;
	
	public Gun owner;
	public List<GameObject> pixel = new List<GameObject>();
	/// <summary>
	/// Number of markers placed during the current draw.
	/// </summary>
	public int cnt = 0;
	 
	/// <summary>
	/// Marker opacity: the SEL values apply when highlighted, and the DARK values in the Night and
	/// DeepSpace themes.
	/// </summary>
	private float ALPHA_NORMAL = .6f;
	private float ALPHA_NORMAL_SEL = .9f;
	private float ALPHA_DARK = .4f;
	private float ALPHA_DARK_SEL = .6f;
	
	public Vector2 Draw(Vector3 vel, string hexcolor, bool highlight, bool forceTargetHL = false){
		
	
		// Stays zero when locked or when nothing is hit, so (0,0) is also returned for no target.
		Vector2 target = Vector2.zero;
		
		if (!locked){
			
			cnt = 0;

			Vector3 tmpVel = vel;
			Vector3 tmpPos = transform.position;
			
			
			int maxSteps = 2550;
			// One marker per roughly 0.02 s of simulated time. A 0.02 s fixed step gives every
			// step and 0.01 s gives every second step; a step above 0.04 s rounds to 0, and then
			// no marker is placed.
			int skipSpeed = Mathf.RoundToInt(.02f / Time.fixedDeltaTime);
			int skip = 0;
			
			// Only the first marker is hidden: --hidePixels gives 1 on the first placement and 0
			// on the second.
			int hidePixels = 2;
			
			bool toggle = true;
			bool hit = false;
			
			Color color = SpriteUtils.HexToColor(hexcolor, 1);
			GameObject go;
			Block block = null;
			
			color.a = ALPHA_NORMAL;
			
			if (GameManager.GetCurrentThemeID() == THEME_ID.Night || GameManager.GetCurrentThemeID() == THEME_ID.DeepSpace){
				color.a = ALPHA_DARK;
			}
			
			if (vel.x < 0) {
				// Leftward shots are drawn at 85% of the chosen alpha.
				color.a *= .85f;
			}
			
			Vector3 thick = new Vector3(.2f, .2f, 1);
			Vector3 thickOffset = new Vector3(-.052f, .052f, 0);
			Vector3 thin = new Vector3(.3f, .3f, 1);
			Vector3 thinOffset = new Vector3(-.1f, .1f, 0);
			Vector3 targetScale = thin;
			Vector3 targetOffset = thinOffset;
			
			
			if (highlight == true) {
				color.a = ALPHA_NORMAL_SEL;
				if (GameManager.GetCurrentThemeID() == THEME_ID.Night || GameManager.GetCurrentThemeID() == THEME_ID.DeepSpace){
					color.a = ALPHA_DARK_SEL;
				}
			}
			
			// hide
			if (vel.x == 0){
				color.a = 0;
			}
			
			
			float previousColorAlpha = color.a;
			
			// Ends at a hit, after 2550 steps, or when the point leaves the view.
			while (!hit && maxSteps-- > 0 && BlockField.IsInViewPos(tmpPos)) {
				tmpVel += Bullet.G * Time.fixedDeltaTime;
				tmpPos += tmpVel * Time.fixedDeltaTime;
				
				
				// OBSTACLES
				block = Bullet.CheckCollisionFromPos(tmpPos, owner);
				hit = block != null;
				
				
				// GUNS
				if (hit && block.GetBlockType() == BLOCK_TYPE.GUN){
					// Guns on the same side as the owner, and inactive guns, do not stop the path.
					if (owner.isEnemy == block.GetComponent<Gun>().isEnemy || block.GetComponent<Gun>().active == false){
						hit = false;
					}
				}

				
				// only if there are no hinderings
				if (hit){
					
					if (highlight || forceTargetHL == true){
						// set aim
						if (vel.x != 0){
							Aim.I.transform.position = block.transform.position + new Vector3(-.5f,.5f,BlockField.GetLayer(LAYER.AIM));
							if (block.GetBlockType() == BLOCK_TYPE.GUN){
								Aim.I.PlayGun(block.GetComponent<Gun>().isEnemy);
							} else if (owner.isEnemy == false) {
								Aim.I.PlayBlock();
							}
						}
					}
					
					target = new Vector2(block.GetGX(), block.GetGY());
					break;
					
				} else if (++skip == skipSpeed){ // hide first pixels?
					
					skip = 0;
					// Markers alternate between full and 30% alpha and between the two size and
					// offset settings.
					color.a = toggle ? previousColorAlpha : previousColorAlpha*.3f;
					targetScale = !toggle ? thin : thick;
					targetOffset = !toggle ? thinOffset : thickOffset;
					
					
					toggle = !toggle;
					if (--hidePixels > 0){
						color.a = 0;
					}
					if (pixel.Count <= cnt){
						
						go = (GameObject)Instantiate(Resources.Load("TrajectoryParticle"));
						go.transform.parent = transform;
						go.transform.localPosition = new Vector3(0,0,0);
						
						Block.Colorize(go, color);
						// cache
						pixel.Add(go);
						
					} else {
						
						go = pixel[cnt];
						
						go.renderer.enabled = true;
						Block.Colorize(go, color);
					}
					
					
					
					go.transform.position = tmpPos + targetOffset;
					go.transform.localScale = targetScale;
					
					
					cnt++;
				}
			}
			
			// Destroys markers left over from a longer earlier path.
			while (cnt < pixel.Count){
				go = pixel[pixel.Count-1];
				pixel.Remove(go);
				GameObject.Destroy(go);
			}
			
			if (!hit){
				// The Aim is hidden on any miss, whether or not the path is highlighted.
				Aim.I.Hide();
			}
			
		}
		return target;
	}
	
	/// <summary>
	/// Hides cached markers without destroying them, so the next Draw can reuse them; null entries
	/// are skipped.
	/// </summary>
	public void Remove(){
		int leftPix = pixel.Count;
		for (int i = 0; i < leftPix; i++){
			if (pixel[i] != null){
				pixel[i].renderer.enabled = false;
			}
		}
	}
	

}
