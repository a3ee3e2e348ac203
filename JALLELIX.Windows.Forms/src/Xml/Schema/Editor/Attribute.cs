namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml;
	using System.Xml.Schema;
	
	/// <summary>
	/// Represents an attribute of an element on the form design tree.
	/// </summary>
	public class Attribute
	{
		#region Fields
		private ElementTree treeView;
		private XmlSchemaAttribute schemaAttribute;
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="Attribute"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="attribute">Wrapped attribute from schema.</param>
		public Attribute (ElementTree treeView, XmlSchemaAttribute attribute)
		{
			if (attribute == null)
				throw new ArgumentNullException ("attribute");
			
			this.treeView = treeView;
			this.schemaAttribute = attribute;
		}
		
		/// <summary>
		/// Used for creating a new attribute; the caller adds it to an element's attributes.
		/// </summary>
		/// <param name="treeView">The tree view to create the attribute within.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="typeName">The name of the attribute's type.</param>
		/// <returns>The attribute created.</returns>
		public static Attribute Create (ElementTree treeView, string name, string typeName)
		{
			XmlSchemaAttribute attribute = new XmlSchemaAttribute ();
			attribute.Name = name;
			attribute.SchemaTypeName = new XmlQualifiedName (typeName);
			return new Attribute (treeView, attribute);
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the parent tree view for this attribute.
		/// </summary>
		public ElementTree TreeView
		{
			get { return this.treeView; }
		}
		
		/// <summary>
		/// Gets the wrapped attribute from schema.
		/// </summary>
		public XmlSchemaAttribute SchemaAttribute
		{
			get { return this.schemaAttribute; }
		}
		
		/// <summary>
		/// Gets the name of the attribute.
		/// </summary>
		public string Name
		{
			get { return this.schemaAttribute.Name; }
		}
		
		/// <summary>
		/// Gets the name of the attribute's type.
		/// </summary>
		public string TypeName
		{
			get { return this.schemaAttribute.SchemaTypeName.Name; }
		}
		
		/// <summary>
		/// Gets or sets the default value of the attribute.
		/// </summary>
		public string DefaultValue
		{
			get { return this.schemaAttribute.DefaultValue; }
			set { this.schemaAttribute.DefaultValue = value; }
		}
		#endregion
	}
}
