namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml.Schema;
	
	/// <summary>
	/// Represents the attributes of an element, kept in step with the schema's attribute items.
	/// </summary>
	public class AttributeCollection : Collection<Attribute>
	{
		#region Fields
		private XmlSchemaObjectCollection schemaItems;
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="AttributeCollection"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="schemaItems">The schema items holding the attributes.</param>
		public AttributeCollection (ElementTree treeView, XmlSchemaObjectCollection schemaItems)
		{
			if (schemaItems == null)
				throw new ArgumentNullException ("schemaItems");
			
			this.schemaItems = schemaItems;
			foreach (XmlSchemaObject item in schemaItems)
			{
				XmlSchemaAttribute schemaAttribute = item as XmlSchemaAttribute;
				if (schemaAttribute != null)
					this.Items.Add (new Attribute (treeView, schemaAttribute));
			}
		}
		
		/// <summary>
		/// Adds the attribute to the schema items as well.
		/// </summary>
		protected override void InsertItem (int index, Attribute item)
		{
			if (item == null)
				throw new ArgumentNullException ("item");
			
			if (index < this.Count)
				this.schemaItems.Insert (this.schemaItems.IndexOf (this[index].SchemaAttribute), item.SchemaAttribute);
			else
				this.schemaItems.Add (item.SchemaAttribute);
			base.InsertItem (index, item);
		}
		
		/// <summary>
		/// Removes the attribute from the schema items as well.
		/// </summary>
		protected override void RemoveItem (int index)
		{
			this.schemaItems.Remove (this[index].SchemaAttribute);
			base.RemoveItem (index);
		}
		#endregion
	}
}
