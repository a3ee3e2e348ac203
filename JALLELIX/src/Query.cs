namespace JALLELIX
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Xml;
	using System.Xml.XPath;

	using JALLELIX.Xml;

	/// <summary>
	/// Stores selects criteria, result ordering and column information for a select query.
	/// </summary>
	[Serializable]
	public class Query : IXmlSerializable, ICloneable
	{
		/// <summary>
		/// This attribute name and the node names below are part of the saved XML format.
		/// XmlParseCore also matches them as switch cases, so renaming one stops older XML from
		/// loading.
		/// </summary>
		private const string MAXRESULTCOUNTATTRIBUTE = "MaximumResultCount";

		private const string CriteriaXmlNodeName = "Blocks";
		private CriteriaBlockCollection criteria;

		private const string ColumnsXmlNodeName = "Columns";
		private ListColumnCollection columns;

		private const string OrderXmlNodeName = "Order";
		private OrderColumnCollection order;

		private int maximumresultcount;

		private string xmlNodeName = "Query";

		/// <summary>
		/// Initializes a new instance of the <see cref="Query"/> class.
		/// </summary>
		public Query()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="Query"/> class.
		/// </summary>
		/// <param name="xmlNodeName">Name of the select query node.</param>
		public Query(string xmlNodeName)
		{
			this.xmlNodeName = xmlNodeName; 
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Query"/> class.
		/// </summary>
		/// <param name="columns">The columns.</param>
		/// <param name="criteria">The criteria.</param>
		public Query(IEnumerable<ListColumn> columns, IEnumerable<Criteria> criteria)
		{
			if (columns == null)
			{
				throw new ArgumentNullException("columns");
			}

			if (criteria == null)
			{
				throw new ArgumentNullException("criteria");
			}

			this.Columns.AddRange(columns);
			// All given criteria go into one new block.
			this.Criteria.Add().Criteria.AddRange(criteria);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Query"/> class.
		/// </summary>
		/// <param name="columns">The columns.</param>
		/// <param name="criteria">The criteria.</param>
		/// <param name="order">The order.</param>
		public Query(IEnumerable<ListColumn> columns, IEnumerable<Criteria> criteria, IEnumerable<OrderColumn> order)
		{
			if (columns == null)
			{
				throw new ArgumentNullException("columns");
			}

			if (criteria == null)
			{
				throw new ArgumentNullException("criteria");
			}

			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			this.Columns.AddRange(columns);
			this.Criteria.Add().Criteria.AddRange(criteria);
			this.Order.AddRange(order);
		}

		/// <summary>
		/// Gets the selectCriterias.
		/// </summary>
		/// <value>The selectCriterias.</value>
		public CriteriaBlockCollection Criteria
		{
			// Reading this property creates an empty collection. XmlCompileCore then writes its
			// element even without Complete.
			get
			{
				if (this.criteria == null)
				{
					this.criteria = new CriteriaBlockCollection(CriteriaXmlNodeName);
				}

				return this.criteria;
			}
		}

		/// <summary>
		/// Determines whether this instance has selectCriterias.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance has selectCriterias; otherwise, <c>false</c>.
		/// </returns>
		public bool HasCriteria
		{
			get
			{
				// This reads the field directly, so checking it never creates an empty collection.
				return this.criteria != null && this.criteria.Count > 0;
			}
		}

		/// <summary>
		/// Gets the ListColumns.
		/// </summary>
		/// <value>The ListColumns.</value>
		public ListColumnCollection Columns
		{
			get
			{
				if (this.columns == null)
				{
					this.columns = new ListColumnCollection(ColumnsXmlNodeName);
				}

				return this.columns;
			}
		}

		/// <summary>
		/// Gets the sorting order information.
		/// </summary>
		/// <value>The selectOrders.</value>
		public OrderColumnCollection Order
		{
			get
			{
				if (this.order == null)
				{
					this.order = new OrderColumnCollection(OrderXmlNodeName);
				}

				return this.order;
			}
		}

		/// <summary>
		/// Gets or sets the maximum allowed result count.
		/// </summary>
		/// <value>The maximum result count.</value>
		public int MaximumResultCount
		{
			get
			{
				return this.maximumresultcount;
			}
			set
			{
				// Zero is the default and is allowed. XmlCompileCore never writes it to XML.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value must be a non negative integer.");
				}

				this.maximumresultcount = value;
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
			set
			{
				this.xmlNodeName = value;
			}
		}

		/// <summary>
		/// Loads the serialized XML navigated by <paramref name="xmlNavigator"/>.
		/// </summary>
		/// <param name="xmlNavigator">The XML navigator.</param>
		protected virtual void XmlParseCore(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null)
			{
				throw new ArgumentNullException("xmlNavigator");
			}

			//if there is any loaded settings, clean it
			this.columns = null;
			this.criteria = null;
			this.order = null;

			// The result count is not reset with the collections. If the attribute is absent, the
			// earlier value stays. Text that is not an integer, or is out of int range, throws
			// from int.Parse. A negative value throws from the setter.
			string maxCountString = xmlNavigator.GetAttribute(MAXRESULTCOUNTATTRIBUTE, "");
			if (!string.IsNullOrEmpty(maxCountString))
			{
				this.MaximumResultCount = int.Parse(maxCountString, CultureInfo.InvariantCulture);
			}

			foreach (XPathNavigator child in xmlNavigator.SelectChildren(XPathNodeType.Element))
			{
				// Elements with any other name are skipped.
				switch (child.Name)
				{
					case ColumnsXmlNodeName:
						this.Columns.XmlParse(child);
						break;

					case CriteriaXmlNodeName:
						this.Criteria.XmlParse(child);
						break;

					case OrderXmlNodeName:
						this.Order.XmlParse(child);
						break;
				}
			}
		}

		public void XmlParse(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null)
			{
				throw new ArgumentNullException("xmlNavigator");
			}

			// Keeping the element name lets XmlCompile write the node under the same name it was
			// read from.
			this.xmlNodeName = xmlNavigator.Name;
			this.XmlParseCore(xmlNavigator);
		}

		/// <summary>
		/// Serializes the object into an XML node specified by the <paramref name="writer"/>.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		/// <param name="options">Options to control serialization.</param>
		protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Zero is omitted, and XmlParseCore leaves the count unchanged when the attribute is
			// missing.
			if (this.MaximumResultCount != 0)
			{
				writer.WriteAttributeString(MAXRESULTCOUNTATTRIBUTE, maximumresultcount.ToString(CultureInfo.InvariantCulture));
			}

			// A null field means the collection was never touched, and it is not written. With
			// Complete the getter creates it, so after such a call the field is no longer null.
			if (this.columns != null || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
			{
				this.Columns.XmlCompile(writer, options);
			}

			if (this.criteria != null || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
			{
				this.Criteria.XmlCompile(writer, options);
			}

			if (this.order != null || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
			{
				this.Order.XmlCompile(writer, options);
			}
		}

		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			writer.WriteStartElement(this.xmlNodeName);

			this.XmlCompileCore(writer, options);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public Query Clone()
		{
			// Each collection is created on the clone only when the source has one. This keeps the
			// same rule for which elements XmlCompileCore writes. Items are added through
			// AddRange, not cloned here.
			Query clone = new Query(this.xmlNodeName);

			if (this.criteria != null)
			{
				clone.Criteria.AddRange(this.criteria);
			}

			if (this.columns != null)
			{
				clone.Columns.AddRange(this.columns);
			}

			if (this.order != null)
			{
				clone.Order.AddRange(this.order);
			}

			// The field is set directly. The source value already passed the setter's non-negative
			// check.
			clone.maximumresultcount = this.maximumresultcount;

			return clone;
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}
}
