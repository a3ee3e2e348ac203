// Stands in for ILOG.Diagrammer's event types: content change of the view and children added to or
// removed from a container.
using System;

namespace ILOG.Diagrammer
{
	public delegate void ContentChangeEventHandler(object sender, ContentChangeEventArgs e);

	public class ContentChangeEventArgs : EventArgs
	{
		public ContentChangeEventArgs(GraphicContainer oldContent, GraphicContainer newContent)
		{
			OldContent = oldContent;
			NewContent = newContent;
		}

		public GraphicContainer OldContent { get; private set; }
		public GraphicContainer NewContent { get; private set; }
	}

	public enum ChildrenHierarchyChangeAction { Added, Removed }

	public class ChildrenHierarchyChangeEventArgs : EventArgs
	{
		public ChildrenHierarchyChangeEventArgs(GraphicContainer parent, GraphicObject[] children, ChildrenHierarchyChangeAction action)
		{
			Parent = parent;
			Children = children;
			Action = action;
		}

		public GraphicContainer Parent { get; private set; }
		public GraphicObject[] Children { get; private set; }
		public ChildrenHierarchyChangeAction Action { get; private set; }
	}
}
