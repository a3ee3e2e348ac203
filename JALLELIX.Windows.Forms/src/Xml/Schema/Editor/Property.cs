namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using JALLELIX.Windows.Forms.Commands;
	
	/// <summary>
	/// Used for representing a text node in the design tree.
	/// </summary>
	public class Property : Element
	{
		#region Properties
		/// <summary>
		/// Gets or sets the default value of the field.
		/// </summary>
		public string DefaultValue
		{
			// The default value is read and written directly on the wrapped schema element.
			get { return this.SchemaElement.DefaultValue; }
			set { this.SchemaElement.DefaultValue = value; }
		}
		
		/// <summary>
		/// Gets or sets the type of the field.
		/// </summary>
		public XmlTypeCode Type
		{
			get
			{
				// Type names that are not built-in simple types map to XmlTypeCode.None.
				XmlSchemaSimpleType builtInType = XmlSchemaType.GetBuiltInSimpleType (this.SchemaElement.SchemaTypeName);
				
				if (builtInType == null)
					return XmlTypeCode.None;
				
				return builtInType.TypeCode;
			}
			set
			{
				// Setting a code that has no built-in type clears the type name to an empty
				// qualified name.
				XmlSchemaSimpleType builtInType = XmlSchemaType.GetBuiltInSimpleType (value);
				if (builtInType != null)
					this.SchemaElement.SchemaTypeName = builtInType.QualifiedName;
				else
					this.SchemaElement.SchemaTypeName = XmlQualifiedName.Empty;
			}
		}
		
		/// <summary>
		/// Gets the name of icon used against this element.
		/// </summary>
		public override string IconName
		{
			get { return "Icon_FormFieldText"; }
		}
		
		/// <summary>
		/// Gets a value indicating the type of the node editor.
		/// </summary>
		public override Type TypeEditor
		{
			get { return null; }
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="Property"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="element">Wrapped element from schema.</param>
		public Property(ElementTree treeView, XmlSchemaElement element)
			: base(treeView, element)
		{
		}
		
		/// <summary>
		/// Used for converting this class to a text representation.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// The default value is shown in brackets, for example "Age (18)"; an empty default
			// shows the name alone.
			if (! string.IsNullOrEmpty (this.DefaultValue))
				return this.Name + " (" + this.DefaultValue + ")";
			else
				return this.Name;
		}
		
		/// <summary>
		/// Used for creating a new node.
		/// </summary>
		/// <param name="treeView">
		/// The tree view to create node within.
		/// </param>
		/// <param name="xmlNodeName">
		/// The name of XML node to create.
		/// </param>
		/// <param name="xmlNodeType">
		/// The XML type for the node.
		/// </param>
		/// <returns></returns>
		/// <remarks>
		/// Used for creating a new node.
		/// </remarks>
		public static Property Create (ElementTree treeView, string xmlNodeName, string xmlNodeType)
		{
			XmlSchemaElement element = new XmlSchemaElement ();
			element.Name = xmlNodeName;
			// The type name is given no namespace, so it is not tied to the XML Schema namespace.
			element.SchemaTypeName = new XmlQualifiedName (xmlNodeType);
			return new Property(treeView, element);
		}
		#endregion
	}
}
