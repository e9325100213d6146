// Stand-in for XMLNode, the node type of a small XML parser plugin: a node over System.Xml read by GetValue(path).
using System.Xml;

public class XMLNode
{
	private XmlNode m_node;

	/// <summary>
	/// The value at an XPath relative to this node ("level/steps", "@id", "item[2]/@count"): the text of an element,
	/// the value of an attribute; null if nothing is there.
	/// </summary>
	public string GetValue(string path)
	{
		XmlNode found = m_node.SelectSingleNode(path);
		if (found == null)
		{
			return null;
		}
		return found is XmlElement ? found.InnerText : found.Value;
	}
}
