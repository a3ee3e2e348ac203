namespace JALLELIX
{
	using System;
	using System.Xml;
	using System.Xml.XPath;

	using JALLELIX.Xml;

	/// <summary>
	/// Provides a column sort order information for querying.
	/// </summary>
	[Serializable]
	public sealed class OrderColumn : IXmlSerializable
	{
		private ListColumn	column;
		private OrderType	type = OrderType.Ascending;
		private string		xmlNodeName = "Order";

		public OrderColumn(ListColumn column)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			this.column = column;
		}

		public OrderColumn(ListColumn column, OrderType type)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			this.column = column;
			this.type = type;
		}

		public OrderColumn(ListColumn column, OrderType type, string xmlNodeName)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			this.column = column;
			this.type = type;
			this.xmlNodeName = xmlNodeName;
		}

		//Note: Internal constructor for root purposes. It is important to have this constructor for 
		//internal serializer usage!
		internal OrderColumn()
		{ }

		/// <summary>
		/// Gets the column.
		/// </summary>
		/// <value>The column.</value>
		public ListColumn Column
		{
			get
			{
				return this.column;
			}
		}

		/// <summary>
		/// Gets the type of the order.
		/// </summary>
		/// <value>The type of the order.</value>
		public OrderType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Gets the name of the XML node.
		/// </summary>
		/// <value>The name of the XML node.</value>
		public string XmlNodeName
		{
			get
			{
				return this.xmlNodeName;
			}
		}

		/// <summary>
		/// The node name is taken from the element being read, so XmlCompile writes the same name
		/// back. A missing or empty Type attribute resets the order to Ascending.
		/// </summary>
		void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator)
		{
			this.xmlNodeName = xmlNavigator.LocalName;
			string typeString = xmlNavigator.GetAttribute("Type", "");
			if (!string.IsNullOrEmpty(typeString))
			{
				this.type = (OrderType)Enum.Parse(typeof(OrderType), typeString);
			}
			else
			{
				this.type = OrderType.Ascending;
			}

			// Only the first child element is read as the column. Any later child elements are
			// ignored.
			foreach (XPathNavigator child in xmlNavigator.SelectChildren(XPathNodeType.Element))
			{
				this.column = new ListColumn();
				this.column.XmlParse(child);
				break;
			}

			// With no child element the column keeps its earlier value. For an instance from the
			// internal constructor that is null, so parsing fails here.
			if (this.column == null)
			{
				throw new ArgumentException("ListColumn information could not be found on xml navigator.");
			}
		}

		void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			writer.WriteStartElement(this.xmlNodeName);

			// Ascending is left out unless Complete is set, because XmlParse reads a missing Type
			// as Ascending.
			if (this.type != OrderType.Ascending || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
			{
				writer.WriteAttributeString("Type", this.type.ToString());
			}

			this.column.XmlCompile(writer, options);
			writer.WriteEndElement();
		}
	}
}
