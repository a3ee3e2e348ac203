namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml.Schema;
	
	/// <summary>
	/// Represents the nodes wrapping the elements of a schema item collection.
	/// </summary>
	/// <remarks>
	/// The existing schema elements are wrapped when the collection is built; nodes added or
	/// removed later are added to or removed from the schema items as well.
	/// </remarks>
	public class ElementCollection : Collection<Element>
	{
		#region Fields
		private XmlSchemaObjectCollection schemaItems;
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementCollection"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="schemaItems">The schema items holding the elements.</param>
		/// <param name="resolver">Gives the node for each schema element.</param>
		public ElementCollection (ElementTree treeView, XmlSchemaObjectCollection schemaItems, ITypeResolver resolver)
		{
			if (schemaItems == null)
				throw new ArgumentNullException ("schemaItems");
			
			this.schemaItems = schemaItems;
			foreach (XmlSchemaObject item in schemaItems)
			{
				XmlSchemaElement schemaElement = item as XmlSchemaElement;
				if (schemaElement == null)
					continue;
				
				// An element the resolver does not know is shown as a plain property.
				Element element = resolver.ResolveType (treeView, schemaElement);
				if (element == null)
					element = new Property (treeView, schemaElement);
				this.Items.Add (element);
			}
		}
		
		/// <summary>
		/// Inserts the node, and its element into the schema items before the element of the
		/// node that follows it.
		/// </summary>
		protected override void InsertItem (int index, Element item)
		{
			if (item == null)
				throw new ArgumentNullException ("item");
			
			if (index < this.Count)
				this.schemaItems.Insert (this.schemaItems.IndexOf (this[index].SchemaElement), item.SchemaElement);
			else
				this.schemaItems.Add (item.SchemaElement);
			base.InsertItem (index, item);
		}
		
		/// <summary>
		/// Removes the node and its element from the schema items.
		/// </summary>
		protected override void RemoveItem (int index)
		{
			this.schemaItems.Remove (this[index].SchemaElement);
			base.RemoveItem (index);
		}
		
		/// <summary>
		/// Replaces the node and its element in the schema items.
		/// </summary>
		protected override void SetItem (int index, Element item)
		{
			if (item == null)
				throw new ArgumentNullException ("item");
			
			this.schemaItems[this.schemaItems.IndexOf (this[index].SchemaElement)] = item.SchemaElement;
			base.SetItem (index, item);
		}
		
		/// <summary>
		/// Removes every node and its element from the schema items.
		/// </summary>
		protected override void ClearItems ()
		{
			foreach (Element element in this)
				this.schemaItems.Remove (element.SchemaElement);
			base.ClearItems ();
		}
		#endregion
	}
}
