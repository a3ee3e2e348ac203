namespace JALLELIX
{
	using System;
	using System.Xml;
	using System.Xml.XPath;

	using JALLELIX.Xml;

	/// <summary>
	/// Describes a column of a list: the name shown, the format (the key of the data the column
	/// shows) and the data type.
	/// </summary>
	[Serializable]
	public class ListColumn : IXmlSerializable
	{
		private string columnName;
		private string format;
		private Type dataType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListColumn"/> class, to be filled by XmlParse.
		/// </summary>
		public ListColumn()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ListColumn"/> class whose format is its name.
		/// </summary>
		public ListColumn(string columnName, Type dataType)
			: this(columnName, columnName, dataType)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ListColumn"/> class.
		/// </summary>
		public ListColumn(string columnName, string format, Type dataType)
		{
			this.columnName = columnName;
			this.format = format;
			this.dataType = dataType;
		}

		/// <summary>
		/// Gets the name of the column.
		/// </summary>
		public string ColumnName
		{
			get
			{
				return this.columnName;
			}
		}

		/// <summary>
		/// Gets the format (the data key) of the column.
		/// </summary>
		public string Format
		{
			get
			{
				return this.format;
			}
		}

		/// <summary>
		/// Gets the data type of the column.
		/// </summary>
		public Type DataType
		{
			get
			{
				return this.dataType;
			}
		}

		/// <summary>
		/// Gets all columns of this column's kind; the base class has none.
		/// </summary>
		public virtual ListColumn[] GetAllColumns()
		{
			return new ListColumn[0];
		}

		public override bool Equals(object obj)
		{
			ListColumn other = obj as ListColumn;
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			return this.columnName == other.columnName && this.format == other.format && this.dataType == other.dataType;
		}

		public override int GetHashCode()
		{
			return (this.columnName ?? string.Empty).GetHashCode() ^ (this.format ?? string.Empty).GetHashCode();
		}

		public static bool operator ==(ListColumn left, ListColumn right)
		{
			if (ReferenceEquals(left, null))
			{
				return ReferenceEquals(right, null);
			}

			return left.Equals(right);
		}

		public static bool operator !=(ListColumn left, ListColumn right)
		{
			return !(left == right);
		}

		public void XmlParse(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null)
			{
				throw new ArgumentNullException("xmlNavigator");
			}

			this.columnName = xmlNavigator.GetAttribute("Name", "");
			this.format = xmlNavigator.GetAttribute("Format", "");
			string typeName = xmlNavigator.GetAttribute("DataType", "");
			this.dataType = string.IsNullOrEmpty(typeName) ? null : TypeHelper.GetType(typeName, true);
		}

		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			writer.WriteStartElement("Column");
			writer.WriteAttributeString("Name", this.columnName);
			writer.WriteAttributeString("Format", this.format);
			if (this.dataType != null)
			{
				writer.WriteAttributeString("DataType", TypeHelper.GetSimpleType(this.dataType));
			}
			writer.WriteEndElement();
		}
	}
}
