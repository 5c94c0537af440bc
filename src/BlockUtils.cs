/*
 * Static helpers for block objects: one paints a mesh a single colour through its vertex colours,
 * and the other picks a random empty grid cell next to a given position.
 */
using UnityEngine;

public class BlockUtils : MonoBehaviour {

	
	public static void Colorize (GameObject go, Color c) {
		// Reading MeshFilter.mesh gives this object its own mesh instance, so other objects that
		// share the mesh are not recoloured.
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Color[] colors = new Color[vertices.Length];
		 
		for (int i=0; i<vertices.Length; i++) {
		  colors[i] = c;
		}
		
		mesh.colors = colors;
	}
	
	
	/// <summary>
	/// Checks up to 20 random picks among the four orthogonal neighbours and returns the first that
	/// is in view and whose cell type is NONE. Picks can repeat, so a free neighbour may be missed.
	/// If no pick fits, it returns Vector2.zero.
	/// </summary>
	public static Vector2 GetFreeRandomPos(Vector2 startPos) {
		bool search = true;
		int[,] dirs = new int[4,2] {{0,-1},{0,1},{-1,0},{1,0}};
		int idx = Random.Range(0, dirs.GetLength(0));
		Vector2 pos = new Vector2(startPos.x + dirs[idx,0], startPos.y + dirs[idx,1]);
		int tries = 20;
		while (search) {
			if (BlockField.IsInViewXY((int)pos.x, (int)pos.y) && BlockLevel.GetCell((int)pos.x, (int)pos.y).type == BLOCK_TYPE.NONE) {
				return pos;						
			}
			idx = Random.Range(0, dirs.GetLength(0));
			pos = new Vector2(startPos.x + dirs[idx,0], startPos.y + dirs[idx,1]);			
			if (--tries <= 0) {
				search = false;
			}
		}
		
		return Vector2.zero;
	}
	
	
}
