namespace JALLELIX
{
	using System;
	using System.Xml.XPath;

	using JALLELIX.Xml;

	/// <summary>
	/// Collection of <see cref="ListColumn"/> objects.
	/// </summary>
	[Serializable]
	public class ListColumnCollection : XmlCollection<ListColumn>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ListColumnCollection"/> class.
		/// </summary>
		/// <param name="xmlNodeName">Name of the XML node.</param>
		public ListColumnCollection(string xmlNodeName)
			: base(xmlNodeName)
		{ }

		protected override ListColumn CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
		{
			return new ListColumn();
		}
	}
}
