/*
 * Holds any number of child elements of any type under one named element; the "*" child name
 * leaves the child name open. Loading wraps each element child in an AnyType and appends it, and
 * updating writes each item back through UpdateChild.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	public class AnyTypeList : XmlBoundList<AnyType>
	{
		public AnyTypeList(XmlDocument ownerDocument, string localName, string namespaceUri)
			: base(ownerDocument, localName, namespaceUri, "*")
		{
		}

		protected override void InternalLoadXml(XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				// Text, comment and whitespace children are skipped, so only elements become
				// items.
				if (node.NodeType == XmlNodeType.Element)
				{
					AnyType quality = new AnyType(OwnerDocument);
					quality.LoadXml(node as System.Xml.XmlElement);
					Items.Add(quality);
				}
			}
		}

		protected override void InternalUpdateElement(XmlElement element)
		{
			foreach (AnyType type in Items)
				UpdateChild(type);
		}
	}
}
