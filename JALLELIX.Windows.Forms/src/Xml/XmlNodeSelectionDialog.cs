using System.Windows.Forms;
using System.Xml;

namespace JALLELIX.Windows.Forms.Xml
{
	/// <summary>
	/// Shows XML nodes as a tree and lets the user pick one; the pick is given as an XPath.
	/// </summary>
	public class XmlNodeSelectionDialog : DialogBase
	{
		private TreeView tree;
		private XmlNodeList rootNodes;
		private string selectionPath;

		public XmlNodeSelectionDialog()
		{
			this.tree = new TreeView();
			this.tree.Dock = DockStyle.Fill;
			this.tree.HideSelection = false;
			this.tree.AfterSelect += delegate(object sender, TreeViewEventArgs e)
			{
				this.selectionPath = GetXPath((XmlNode)e.Node.Tag);
			};
			this.Controls.Add(this.tree);
			this.tree.BringToFront();
			this.Text = "XML";
		}

		/// <summary>
		/// Gets or sets the nodes shown at the top of the tree, with their elements and attributes below.
		/// </summary>
		public XmlNodeList RootNodes
		{
			get { return rootNodes; }
			set
			{
				rootNodes = value;
				this.tree.Nodes.Clear();
				if (value != null)
					foreach (XmlNode node in value)
						AddNode(this.tree.Nodes, node);
				SelectPath();
			}
		}

		/// <summary>
		/// Gets or sets the XPath of the selected node.
		/// </summary>
		public string SelectionPath
		{
			get { return selectionPath; }
			set
			{
				selectionPath = value;
				SelectPath();
			}
		}

		private static void AddNode(TreeNodeCollection nodes, XmlNode node)
		{
			if (node.NodeType != XmlNodeType.Element && node.NodeType != XmlNodeType.Attribute)
				return;
			TreeNode treeNode = nodes.Add(node.NodeType == XmlNodeType.Attribute ? "@" + node.Name : node.Name);
			treeNode.Tag = node;
			if (node.Attributes != null)
				foreach (XmlAttribute attribute in node.Attributes)
					AddNode(treeNode.Nodes, attribute);
			foreach (XmlNode child in node.ChildNodes)
				AddNode(treeNode.Nodes, child);
		}

		private void SelectPath()
		{
			TreeNode found = Find(this.tree.Nodes, selectionPath);
			if (found != null)
				this.tree.SelectedNode = found;
		}

		private static TreeNode Find(TreeNodeCollection nodes, string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			foreach (TreeNode node in nodes)
			{
				if (GetXPath((XmlNode)node.Tag) == path)
					return node;
				TreeNode found = Find(node.Nodes, path);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The absolute path of names from the document element, "@name" for an attribute.
		/// </summary>
		private static string GetXPath(XmlNode node)
		{
			if (node == null)
				return null;
			if (node.NodeType == XmlNodeType.Attribute)
				return GetXPath(((XmlAttribute)node).OwnerElement) + "/@" + node.Name;
			string path = "";
			for (XmlNode n = node; n != null && n.NodeType == XmlNodeType.Element; n = n.ParentNode)
				path = "/" + n.Name + path;
			return path;
		}
	}
}
