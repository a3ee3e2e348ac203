/*
 * Reads and writes XML configuration. GetXmlNode finds an element path and can build any missing
 * part of it. SetXmlAttributeValue stores a value as attribute text, and the GetXmlAttributeValue
 * overloads read it back through TypeHelper.Parse under the current culture, returning default(T)
 * when the node or attribute is absent.
 */
using System;
using System.Xml;
using JALLELIX.ESign;
using System.Globalization;

namespace JALLELIX.ESign.WinControls
{
    class ConfigXmlHelper
    {
		public static XmlNode GetXmlNode(XmlNode parentNode, string xPath, bool createIfNotExist)
		{
			XmlNode node = parentNode.SelectSingleNode(xPath);
			if (node == null && createIfNotExist)
			{
				// Walks the path one segment at a time from parentNode, reusing existing children
				// and appending the missing ones, so a/b/c under a node that holds only a creates
				// b and then c.
				node = parentNode;
				string[] nodeNames = xPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string nodeName in nodeNames)
				{
					XmlNode subNode = node.SelectSingleNode(nodeName);
					if (subNode == null)
					{
						subNode = node.OwnerDocument.CreateElement(nodeName);
						node.AppendChild(subNode);
					}
					node = subNode;
				}
			}
			return node;
		}

		public static void SetXmlAttributeValue(XmlNode node, String name, object value)
		{
			XmlAttribute attr = node.Attributes[name];
			if (attr == null)
			{
				attr = node.OwnerDocument.CreateAttribute(name);
				node.Attributes.Append(attr);
			}
			// Booleans are lower-cased, so true is stored as "true" instead of "True".
			attr.Value = value is Boolean ? value.ToString().ToLowerInvariant() : value.ToString();
		}

		public static T GetXmlAttributeValue<T>(XmlDocument dom, string nodeXPath, String attributeName)
		{
			XmlNode node = dom.SelectSingleNode(nodeXPath);
			if (node != null)
				return GetXmlAttributeValue<T>(node, attributeName);
			return default(T);
		}

		public static T GetXmlAttributeValue<T>(XmlNode node, String name)
		{
			XmlAttribute attr = node.Attributes[name];
			if (attr != null)
				return (T)TypeHelper.Parse(attr.Value, typeof(T), CultureInfo.CurrentCulture);
			return default(T);
		}
    }
}
