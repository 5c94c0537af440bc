using UnityEngine;

// Explosion effects, and the TNT blast that hits the cells of a shape.
public class Explosion : MonoBehaviour {

	public static int[][] TNT_SHAPE;

	public static void Create(GameObject at) {
	}

	public static void CreateShapeExplosionAndHit(int gx, int gy, int[][] shape) {
	}
}
