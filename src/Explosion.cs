using UnityEngine;

/// <summary>
/// The explosion effect over a block or gun (plays once and destroys itself), and the TNT blast
/// that hits the cells of a shape.
/// </summary>
public class Explosion : MonoBehaviour {

	/// <summary>
	/// Cells a TNT blast hits, shape[x][y] with the TNT in the middle.
	/// </summary>
	public static int[][] TNT_SHAPE = new int[][] {
		new int[]{0,0,1,0,0},
		new int[]{0,1,1,1,0},
		new int[]{1,1,1,1,1},
		new int[]{0,1,1,1,0},
		new int[]{0,0,1,0,0}
	};
	// Destroys every block but the unbreakable ones (hp 99); hp 88 breaks by TNT only.
	public static int TNT_POWER = 10;

	public static void Create(GameObject at) {
		GameObject go = new GameObject("Explosion", typeof(MeshFilter), typeof(MeshRenderer), typeof(Spritemap), typeof(Explosion));
		go.transform.position = at.transform.position + new Vector3(0.5f, -0.5f, -0.1f);
	}

	/// <summary>
	/// Hits every block of the shape around (gx, gy) as TNT; TNT and fuses in it ignite in turn.
	/// </summary>
	public static void CreateShapeExplosionAndHit(int gx, int gy, int[][] shape) {
		int ox = gx - shape.Length / 2;
		int oy = gy - shape[0].Length / 2;
		for (int x = 0; x < shape.Length; x++) {
			for (int y = 0; y < shape[x].Length; y++) {
				if (shape[x][y] >= 1 && BlockField.IsInViewXY(ox + x, oy + y)) {
					Cell c = BlockField.GetCell(ox + x, oy + y);
					if (c.type != BLOCK_TYPE.NONE && c.block != null) {
						c.block.GetComponent<Block>().Hit(TNT_POWER, null, true);
					}
				}
			}
		}
	}

	void Start() {
		Spritemap s = GetComponent<Spritemap>();
		s.atlasName = "EXPLOSION";
		s.callback = () => { Destroy(gameObject); };
		s.Play(s.AddAnim(new int[]{1,2,3,4,5}, 0.05f, false));
	}
}
