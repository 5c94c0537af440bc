// Stand-in for the Unity engine (UnityEngine.GUIElement, GUIText, TextAnchor): screen text of Unity 4; nothing is
// drawn, the text and its settings are only held.
namespace UnityEngine {

	public enum TextAnchor {
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public class GUIElement : Behaviour {
	}

	public class GUIText : GUIElement {

		public string text = "";
		public int fontSize;
		public Color color = Color.white;
		public TextAnchor anchor = TextAnchor.UpperLeft;

		Material mat;

		/// <summary>This text's own material (white until set); a clone keeps the colour but gets a copy on first read.</summary>
		public Material material {
			get {
				if (ReferenceEquals(mat, null) || !ReferenceEquals(mat.owner, this)) {
					mat = ReferenceEquals(mat, null) ? new Material() : new Material(mat);
					mat.owner = this;
				}
				return mat;
			}
			set { mat = value; }
		}
	}
}
