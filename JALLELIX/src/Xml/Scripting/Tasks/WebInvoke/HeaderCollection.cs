using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.WebInvoke {
	/// <summary>
	/// HTTP Header
	/// </summary>
	public class HeaderCollection : XmlCollection<Header> {
		/// <summary>
		/// xmlNodeName is the name of the element that wraps the headers.
		/// </summary>
		public HeaderCollection(string xmlNodeName)
			: base(xmlNodeName) { }
	}

	/// <summary>
	/// Protocol Header
	/// </summary>
	public class Header : IXmlSerializable {
		string key;
		string value;

		/// <summary>
		/// Empty constructor for serialization
		/// </summary>
		public Header() { }

		/// <summary>
		/// Used to create headers in code; the parameterless constructor serves parsing.
		/// </summary>
		internal Header(string key, string value) {
			this.key = key;
			this.value = value;
		}

		#region Public Properties
		/// <summary>
		/// Header key
		/// </summary>
		public string Key {
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// Header value
		/// </summary>
		public string Value {
			get { return value; }
			set { this.value = value; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Sort of deserialization of a header
		/// </summary>
		/// <param name="xmlNavigator"></param>
		public void XmlParse(XPathNavigator xmlNavigator) {
			if (xmlNavigator == null)
				throw new ArgumentNullException("xmlNavigator");

			// The key comes from an attribute, and the value from the element's whole text
			// content.
			key = xmlNavigator.GetAttribute("Key", "");
			value = xmlNavigator.Value;
		}

		/// <summary>
		/// Sort of serialization of a header
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="options"></param>
		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteStartElement("Header");
			writer.WriteAttributeString("Key", key);
			// Written as escaped text content, which XmlParse reads back through Value.
			writer.WriteValue(value);
			writer.WriteEndElement();
		}
		#endregion
	}
}
