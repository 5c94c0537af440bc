using UnityEngine;

// The spaceship's display that shows the tutorial pictures (frame = TUT_FRAME) where the board
// computer's face is; made on its first Show in a level.
public class SpaceshipTutDisplay : MonoBehaviour {

	static SpaceshipTutDisplay I;

	public static void Show(TUT_FRAME frame) {
		if (I == null) {
			GameObject go = new GameObject("SpaceshipTutDisplay", typeof(Spritemap), typeof(SpaceshipTutDisplay));
			if (BoardComputer.I != null) {
				go.transform.position = BoardComputer.I.transform.position;
			}
			if (BlockLevel.BL != null) {
				go.transform.parent = BlockLevel.BL.transform;
			}
			go.GetComponent<Spritemap>().atlasName = "SPACESHIP_TUT";
			I = go.GetComponent<SpaceshipTutDisplay>();
		}
		I.GetComponent<Spritemap>().SetFrameNum((int)frame);
	}
}
