// Stand-in for the Unity engine (UnityEngine.Material): holds colours by shader property name; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {

	public class Material : Object {

		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		/// <summary>The renderer or text this material was cloned for (see Renderer.material); null for shared ones.</summary>
		internal Object owner;

		/// <summary>A material whose "_Color" is white.</summary>
		public Material() {
			colors["_Color"] = Color.white;
		}

		/// <summary>A copy of source (colours, name).</summary>
		public Material(Material source) {
			colors = new Dictionary<string, Color>(source.colors);
			name = source.name;
		}

		/// <summary>The "_Color" property.</summary>
		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>Clear (all 0) for a property never set.</summary>
		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.clear;
		}

		public void SetColor(string propertyName, Color color) {
			colors[propertyName] = color;
		}
	}
}
