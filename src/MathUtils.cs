// Array helpers for block shapes.
public static class MathUtils {

	// Returns a new shape[x][y] (y up) turned a quarter clockwise: the old column x becomes the
	// new row width-1-x, so the old top row becomes the new right column.
	public static int[][] Rotate2DArray(int[][] a) {
		int width = a.Length;
		int height = a[0].Length;
		int[][] r = new int[height][];
		for (int x = 0; x < height; x++) {
			r[x] = new int[width];
		}
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				r[y][width - 1 - x] = a[x][y];
			}
		}
		return r;
	}
}
