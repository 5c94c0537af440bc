// A block or item kept in a slot of the safe (SaveGame.GetSafe).
public class SafeObject {
	public BLOCK_TYPE type;
	public int tileID;
	public int[][] shape;

	public SafeObject(BLOCK_TYPE type, int tileID, int[][] shape) {
		this.type = type;
		this.tileID = tileID;
		this.shape = shape;
	}
}
