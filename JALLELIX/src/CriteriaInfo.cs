namespace JALLELIX
{
	using System;
	using System.Xml;
	using System.Xml.XPath;

	using JALLELIX.Xml;

	/// <summary>
	/// Describes a criteria that can be used to filter a query.
	/// </summary>
	[Serializable]
	public class CriteriaInfo : IXmlSerializable
	{
		private string name;
		private string xmlNodeName = "CriteriaInfo";

		/// <summary>
		/// Initializes a new instance of the <see cref="CriteriaInfo"/> class.
		/// </summary>
		public CriteriaInfo()
		{ }

		/// <summary>
		/// Gets or sets the name of the criteria.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Gets the name of the XML node.
		/// </summary>
		public string XmlNodeName
		{
			get
			{
				return this.xmlNodeName;
			}
		}

		public void XmlParse(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null)
			{
				throw new ArgumentNullException("xmlNavigator");
			}

			this.name = xmlNavigator.GetAttribute("Name", "");
		}

		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			writer.WriteStartElement(this.xmlNodeName);
			writer.WriteAttributeString("Name", this.name);
			writer.WriteEndElement();
		}
	}
}
