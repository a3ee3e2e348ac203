namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml.Schema;
	
	/// <summary>
	/// Represents the tree view showing the nodes of a form design, starting at its root node.
	/// </summary>
	public class ElementTree : BoundTreeViewWithCommands<Element>
	{
		#region Fields
		private Element rootNode;
		#endregion
		
		#region Events
		/// <summary>
		/// Raised when the type of an element is not one the form knows.
		/// </summary>
		public event ResolveTypeHandler ResolveType;
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets or sets the node shown at the top of the tree.
		/// </summary>
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public Element RootNode
		{
			get { return this.rootNode; }
			set
			{
				this.rootNode = value;
				this.ClearAll ();
				this.RefreshData ();
			}
		}
		
		/// <summary>
		/// Gets the form data root the top node belongs to.
		/// </summary>
		public Root Root
		{
			get
			{
				Section section = this.rootNode as Section;
				return (section != null) ? section.Root : null;
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Asks the <see cref="ResolveType"/> handlers for the node of an element.
		/// </summary>
		/// <param name="element">The element to get the type.</param>
		/// <param name="type">The node found, or <b>null</b>.</param>
		internal void InternalResolveType (XmlSchemaElement element, out Element type)
		{
			type = null;
			if (this.ResolveType != null)
				this.ResolveType (this, element, out type);
		}
		
		/// <summary>
		/// Removes a node and its element from its parent, then selects the parent.
		/// </summary>
		/// <param name="element">The node to remove.</param>
		public void Delete (Element element)
		{
			TreeNode node = this.FindNode (this.Nodes, element);
			if (node == null || node.Parent == null)
				return;
			
			IList<Element> childs = this.GetItem (node.Parent).GetChilds ();
			if (childs != null)
				childs.Remove (element);
			
			this.SelectedNode = node.Parent;
			this.RefreshData ();
		}
		
		/// <summary>
		/// Gets the path of a node from the top node down, for example "/Order/Customer/Name".
		/// </summary>
		/// <param name="element">The node.</param>
		/// <returns>The path, or <b>null</b> when the node is not in the tree.</returns>
		internal string GetPath (Element element)
		{
			string path = null;
			for (TreeNode node = this.FindNode (this.Nodes, element); node != null; node = node.Parent)
				path = "/" + this.GetItem (node).Name + path;
			return path;
		}
		
		private TreeNode FindNode (TreeNodeCollection nodes, Element element)
		{
			foreach (TreeNode node in nodes)
			{
				if (object.ReferenceEquals (this.GetItem (node), element))
					return node;
				
				TreeNode found = this.FindNode (node.Nodes, element);
				if (found != null)
					return found;
			}
			return null;
		}
		
		/// <summary>
		/// Gets the root node for the top of the tree, and the children of any other node.
		/// </summary>
		protected override IEnumerable<Element> GetChildsFor (Element parent)
		{
			if (parent == null)
				return (this.rootNode != null) ? new Element[] { this.rootNode } : null;
			return parent.GetChilds ();
		}
		
		/// <summary>
		/// Only nodes with children can be expanded.
		/// </summary>
		protected override bool HasChilds (Element parent)
		{
			IList<Element> childs = parent.GetChilds ();
			return childs != null && childs.Count > 0;
		}
		
		/// <summary>
		/// Shows the node's text with the icon named by the node.
		/// </summary>
		protected override void FormatNode (Element child, TreeNode node)
		{
			base.FormatNode (child, node);
			if (child != null)
			{
				int imageIndex = this.Icons.GetImageIndex (child.IconName);
				node.ImageIndex = imageIndex;
				node.SelectedImageIndex = imageIndex;
			}
		}
		#endregion
	}
}
