namespace JALLELIX
{
	using System;
	using System.Xml.XPath;

	using JALLELIX.Xml;

	/// <summary>
	/// A strongly typed and XML serializable collection of <see cref="OrderColumn"/>.
	/// </summary>
	[Serializable]
	public class OrderColumnCollection : XmlCollection<OrderColumn>
	{
		[Obsolete("Use OrderColumnCollection(tring) overloaded constructor.")]
		public OrderColumnCollection()
			:
			base("order") //Do not modify node name. It's important due to backward compatibility!
		{ }

		public OrderColumnCollection(string xmlNodeName)
			:
			base(xmlNodeName)
		{ }

		/// <summary>
		/// The instance has no column yet. It gets one only when its XmlParse reads a child
		/// element.
		/// </summary>
		protected override OrderColumn CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
		{
			return new OrderColumn();
		}
	}
}
