using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
	/// <summary>
	/// A named function entry of a <see cref="FunctionDictionary"/>.
	/// </summary>
	[Serializable]
	public class Function : IXmlSerializable
	{
		private string name;

		public Function()
		{
		}

		/// <summary>
		/// Gets or sets the name of the function.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public void XmlParse(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null)
				throw new ArgumentNullException("xmlNavigator");

			name = xmlNavigator.GetAttribute("Name", "");
		}

		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteStartElement("Function");
			writer.WriteAttributeString("Name", name);
			writer.WriteEndElement();
		}
	}
}
