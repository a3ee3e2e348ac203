/*
 * Tree view that mirrors how script tasks are nested and decides which container the diagram
 * shows. Initialize stores the diagram and root, rebuilds the nodes, expands the top node and
 * shows the root. GetChildsFor supplies the children: the root for a null parent, otherwise the
 * nodes an ITaskContainer graphic reports. Selecting a node calls SetContent. It climbs to the
 * nearest ITaskCanvas, shows it with a scope path built from the ancestors, and selects the
 * matching object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class TaskTree : BoundTreeViewWithCommands<TaskTreeNode>
	{

		/// <summary>
		/// Setting Root rebuilds the tree at once. Initialize assigns the field directly instead,
		/// so it can clear the nodes first.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TaskTreeNode Root
		{
			get { return root; }
			set
			{
				root = value;
				RefreshData();
			}
		}

		public void Initialize(Diagram diagram, TaskTreeNode root)
		{
			this.diagram = diagram;
			this.root = root;
			Nodes.Clear();
			RefreshData();
			if (Nodes.Count > 0)
				Nodes[0].Expand();
			SetContent(root);
		}

		/// <summary>
		/// Builds the path recursively from the root down. Each IScriptingScopeProvider adds its
		/// fragment, with a "/" in front unless the fragment already starts with one. For example,
		/// fragments "a" and then "/b" give "/a/b". Nodes with no provider, or with an empty
		/// fragment, add nothing.
		/// </summary>
		private static string GetScopePath(TaskTreeNode node)
		{
			var s = "";

			if (node.Parent != null)
				s = GetScopePath(node.Parent);

			var provider = node.Graphic as IScriptingScopeProvider;
			if (provider != null)
			{
				var fragment = provider.GetScopePath();
				if (!string.IsNullOrEmpty(fragment))
				{
					if (fragment.StartsWith("/"))
						s += fragment;
					else
						s += "/" + fragment;
				}
			}

			return s;
		}

		private void SetContent(TaskTreeNode node)
		{
			var parent = node;
			var go = node.GetGraphic(diagram);

			// The climb assumes the node or one of its ancestors resolves to an ITaskCanvas. If
			// none does, parent becomes null and the loop fails on it.
			while (!(go is ITaskCanvas))
			{
				parent = parent.Parent;
				go = parent.GetGraphic(diagram);
			}

			// The content and its scope path change only when a different canvas is needed, so
			// moving within one canvas keeps the current view.
			if (diagram.Content != go)
			{
				var path = GetScopePath(node);
				((ITaskCanvas)go).ParentScopePath = path;
				diagram.Content = go as GraphicContainer;
				GraphicHelper.UpdateIfNeeded(go);
			}

			diagram.Selection.ClearSelection();

			// The first match wins: either a container holding the node's graphic, or an object
			// whose parent task is the node's task.
			foreach (var obj in (diagram.Content as ObjectsControl).Objects.Cast<GraphicObject>())
			{
				if (node.Graphic != null && obj is GraphicContainer)
				{
					var c = (GraphicContainer) obj;
					if (node.Graphic.IsDescendantOf(c))
					{
						diagram.Selection.AddSelectedObject(obj);
						break;
					}
				}
				var task = ScriptingHelper.FindParentTask(obj);
				if (task != null && task.Task == node.Task)
				{
					diagram.Selection.AddSelectedObject(obj);
					break;
				}
			}

			// If nothing matched, the content container itself is selected, so the selection is
			// never left empty.
			if (diagram.Selection.SelectedCount == 0)
				diagram.Selection.AddSelectedObject((GraphicObject)diagram.Content);
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			SetContent(Selection);
		}

		protected override IEnumerable<TaskTreeNode> GetChildsFor(TaskTreeNode parent)
		{
			if (parent == null)
			{
				return new[] {root};
			}
			var tc = parent.GetGraphic(diagram) as ITaskContainer;
			if (tc != null)
			{
				return tc.GetTreeNodes(parent);
			}
			// A null result means the node has no children.
			return null;
		}

		private TaskTreeNode root;
		private Diagram diagram;
	}
}
