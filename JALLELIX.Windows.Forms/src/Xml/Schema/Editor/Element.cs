namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Xml;
	using System.Xml.Schema;
	using JALLELIX.Windows.Forms.Commands;
	
	/// <summary>
	/// Represents a node of the form design tree wrapping an element of the schema.
	/// </summary>
	/// <remarks>
	/// The commands of a node are built on first use, so the derived classes can set up their
	/// fields before <see cref="InitializeCommands"/> runs.
	/// </remarks>
	public abstract class Element : ICommandBindingsProvider, ICommandBarItemProvider
	{
		#region Fields
		private ElementTree treeView;
		private XmlSchemaElement schemaElement;
		private CommandBindingCollection commandBindings;
		private CommandBarItemCollection commandBarItems;
		private AttributeCollection attributes;
		#endregion
		
		#region Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="Element"/> class.
		/// </summary>
		/// <param name="treeView">Reference to design tree view.</param>
		/// <param name="element">Wrapped element from schema.</param>
		protected Element (ElementTree treeView, XmlSchemaElement element)
		{
			if (element == null)
				throw new ArgumentNullException ("element");
			
			this.treeView = treeView;
			this.schemaElement = element;
		}
		
		/// <summary>
		/// Used for initializing commands.
		/// </summary>
		/// <remarks>
		/// A name typed over the node's label in the tree becomes the name of the element.
		/// </remarks>
		protected virtual void InitializeCommands ()
		{
			CommandBinding renameComplete = new CommandBinding (CommandStore.RenameComplete);
			renameComplete.Execute += delegate (ExecuteEventArgs e)
			{
				this.schemaElement.Name = (string) e.Arguments;
				e.Handled = true;
			};
			this.commandBindings.Add (renameComplete);
		}
		
		/// <summary>
		/// Gets the child elements of this element.
		/// </summary>
		/// <returns>The children, or <b>null</b> when the element has none.</returns>
		public virtual IList<Element> GetChilds ()
		{
			return null;
		}
		
		/// <summary>
		/// Gets the schema items below this element: the items of the sequence of its inline
		/// complex type.
		/// </summary>
		/// <returns>The schema items; an empty collection of its own when the element has no sequence.</returns>
		public XmlSchemaObjectCollection GetChildElements ()
		{
			XmlSchemaComplexType complexType = this.schemaElement.SchemaType as XmlSchemaComplexType;
			if (complexType != null)
			{
				XmlSchemaSequence sequence = complexType.Particle as XmlSchemaSequence;
				if (sequence != null)
					return sequence.Items;
			}
			return new XmlSchemaObjectCollection ();
		}
		
		/// <summary>
		/// Gets the path of this element in the design tree, for example "/Order/Customer/Name".
		/// </summary>
		/// <returns>The path from the top node down to this element.</returns>
		public string GetXPath ()
		{
			if (this.treeView != null)
			{
				string path = this.treeView.GetPath (this);
				if (path != null)
					return path;
			}
			return "/" + this.Name;
		}
		
		/// <summary>
		/// Used for converting this class to a text representation.
		/// </summary>
		/// <returns>The name of the element.</returns>
		public override string ToString ()
		{
			return this.Name;
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the parent tree view for this element.
		/// </summary>
		public ElementTree TreeView
		{
			get { return this.treeView; }
		}
		
		/// <summary>
		/// Gets the wrapped element from schema.
		/// </summary>
		public XmlSchemaElement SchemaElement
		{
			get { return this.schemaElement; }
		}
		
		/// <summary>
		/// Gets the name of the element.
		/// </summary>
		public string Name
		{
			get { return this.schemaElement.Name; }
		}
		
		/// <summary>
		/// Gets the attributes of the element.
		/// </summary>
		/// <remarks>
		/// The attributes are kept in the element's inline complex type. An element typed by name
		/// has no place for them in the schema: its attributes live only as long as this node.
		/// </remarks>
		public AttributeCollection Attributes
		{
			get
			{
				if (this.attributes == null)
				{
					XmlSchemaComplexType complexType = this.schemaElement.SchemaType as XmlSchemaComplexType;
					XmlSchemaObjectCollection items = (complexType != null) ? complexType.Attributes : new XmlSchemaObjectCollection ();
					this.attributes = new AttributeCollection (this.treeView, items);
				}
				return this.attributes;
			}
		}
		
		/// <summary>
		/// Gets the name of icon used against this element.
		/// </summary>
		public abstract string IconName { get; }
		
		/// <summary>
		/// Gets a value indicating the type of the node editor.
		/// </summary>
		public abstract Type TypeEditor { get; }
		
		/// <summary>
		/// Gets the command bindings of this element.
		/// </summary>
		public CommandBindingCollection CommandBindings
		{
			get
			{
				this.EnsureCommands ();
				return this.commandBindings;
			}
		}
		
		/// <summary>
		/// Gets the command bar items of this element.
		/// </summary>
		public CommandBarItemCollection CommandBarItems
		{
			get
			{
				this.EnsureCommands ();
				return this.commandBarItems;
			}
		}
		
		/// <summary>
		/// Gets the resource service in use.
		/// </summary>
		protected static IResourceService Resources
		{
			get { return ServiceContainer.Get<IResourceService> (); }
		}
		
		private void EnsureCommands ()
		{
			if (this.commandBindings == null)
			{
				this.commandBindings = new CommandBindingCollection ();
				this.commandBarItems = new CommandBarItemCollection ();
				this.InitializeCommands ();
			}
		}
		#endregion
	}
}
