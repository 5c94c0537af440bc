// Stand-in for the lightweight XML parser (outside script): XMLParser hands the text to System.Xml; XMLNode/XMLNodeList hold the tree, read by "tag>index>@attribute" paths.
using System.Collections;
using System.IO;
using System.Xml;

public class XMLParser {

	/// <summary>A root node holding the document element under its tag name (a list of one), so paths start "map>0>...".</summary>
	public XMLNode Parse(string content) {
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		using (XmlReader reader = XmlReader.Create(new StringReader(content.TrimStart('\uFEFF')), settings)) {
			document.Load(reader);
		}
		XMLNode root = new XMLNode();
		root.AddChild(document.DocumentElement.Name, ToNode(document.DocumentElement));
		return root;
	}

	/// <summary>Attributes under "@name", child elements in a list under their tag name, own text under "_text".</summary>
	static XMLNode ToNode(XmlElement element) {
		XMLNode node = new XMLNode();
		foreach (XmlAttribute attribute in element.Attributes) {
			node["@" + attribute.Name] = attribute.Value;
		}
		string text = null;
		foreach (XmlNode child in element.ChildNodes) {
			if (child is XmlElement childElement) {
				node.AddChild(childElement.Name, ToNode(childElement));
			} else if (child is XmlText || child is XmlCDataSection) {
				text += child.Value;
			}
		}
		if (text != null) {
			node["_text"] = text;
		}
		return node;
	}
}

public class XMLNode : Hashtable {

	/// <summary>The node at the path ("map>0>layer>3"), or null.</summary>
	public XMLNode GetNode(string path) {
		return Walk(path) as XMLNode;
	}

	/// <summary>The list of elements at the path ("map>0>layer"), or null when there is none.</summary>
	public XMLNodeList GetNodeList(string path) {
		return Walk(path) as XMLNodeList;
	}

	/// <summary>The attribute or text at the path ("map>0>@width", "...>_text"), or null when there is none.</summary>
	public string GetValue(string path) {
		return Walk(path) as string;
	}

	internal void AddChild(string tag, XMLNode child) {
		XMLNodeList list = this[tag] as XMLNodeList;
		if (list == null) {
			list = new XMLNodeList();
			this[tag] = list;
		}
		list.Add(child);
	}

	/// <summary>Steps alternate between a key of a node (tag, "@attribute", "_text") and an index into a list.</summary>
	object Walk(string path) {
		object current = this;
		foreach (string step in path.Split('>')) {
			XMLNode node = current as XMLNode;
			XMLNodeList list = current as XMLNodeList;
			int index;
			if (node != null) {
				current = node[step];
			} else if (list != null && int.TryParse(step, out index) && index >= 0 && index < list.Count) {
				current = list[index];
			} else {
				return null;
			}
			if (current == null) {
				return null;
			}
		}
		return current;
	}
}

public class XMLNodeList : ArrayList {
}
