using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Security.Cryptography.Xml
{

	/// <summary>
	/// Provides XPath processing for XML documents.
	/// </summary>
	public class XPath : XmlBoundClass
	{
		private string _value;
		private XmlNamespaceManager namespaceManager;

		/// <summary>
		/// Creates and initializes a new instance of the <see cref="XPath"/> class.
		/// </summary>
		/// <param name="ownerDocument">The parent document.</param> 
		public XPath(XmlDocument ownerDocument)
			:base(ownerDocument, Constants.Element.XPath, String.Empty)
		{
		}

		#region Properties

		/// <summary>
		/// Gets or sets the xpath expression in this <see cref="XPath"/> instance.
		/// </summary>
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Get the <see cref="XmlNamespaceManager"/> instance used to evaluate tha xpath expression.
		/// </summary>
		public XmlNamespaceManager NamespaceManager
		{
			get
			{
				// Created on first read over the owner document's name table, so prefixes resolve
				// against the same atomized names as the document.
				if (namespaceManager == null)
					namespaceManager = new XmlNamespaceManager(OwnerDocument.NameTable);
				return namespaceManager;
			}
		}

		#endregion

		/// <summary>
		/// Returns a value indicating if the xpath expression was specified.
		/// </summary>
		/// <returns>
		/// True if an xpath expression was specified, False otherwise.
		/// </returns>
		public override bool IsEmpty()
		{
			return String.IsNullOrEmpty(_value);
		}

		protected override void InternalLoadXml(XmlElement element)
		{
			// Surrounding whitespace is dropped, so an element holding only whitespace makes
			// IsEmpty return true.
			_value = element.InnerText.Trim();

			foreach (XmlNode attributeNode in element.Attributes)
			{
				// Namespaces are attributes in the XmlElement
				if (attributeNode.NodeType == XmlNodeType.Attribute && attributeNode.LocalName != "xmlns")
					NamespaceManager.AddNamespace(attributeNode.LocalName, attributeNode.Value);
			}
		}

		protected override void InternalUpdateElement(XmlElement element)
		{
			element.InnerText = Value;

			// Add namespaces that we find on the declared namespaceManager
			if (namespaceManager != null)
			{
				foreach (string prefix in namespaceManager)
				{
					// Enumerating the manager also yields the built-in "xml" and "xmlns" prefixes,
					// which must not be declared again.
					if 	(!String.IsNullOrEmpty(prefix) && prefix != "xml" && prefix != "xmlns")
					{
						XmlHelper.SetAttribute(element, "xmlns:" + prefix, String.Empty, namespaceManager.LookupNamespace(prefix));
					}
				}
			}
		}
	}
}
