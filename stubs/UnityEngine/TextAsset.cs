// Stand-in for the Unity engine (UnityEngine.TextAsset): a text file asset.
namespace UnityEngine {

	public class TextAsset : Object {

		string content;

		public TextAsset(string text) {
			content = text;
		}

		public string text { get { return content; } }
	}
}
