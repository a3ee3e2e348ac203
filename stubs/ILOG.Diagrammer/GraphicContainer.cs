// Stands in for ILOG.Diagrammer.GraphicContainer: an object holding child objects and links. Its
// layout is plain: the graph layout (or, without one, a column) places the children, links are
// drawn between their anchors, and the container grows to hold its children.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer.GraphLayout;

namespace ILOG.Diagrammer
{
	public class GraphicContainer : GraphicObject
	{
		private GraphicObjectCollection objects;
		private int updating;

		public GraphicContainer()
		{
			Padding = new Margins(10, 10, 10, 10);
			ItemSpacing = 20;
		}

		public GraphicObjectCollection Objects
		{
			get
			{
				if (objects == null)
					objects = new GraphicObjectCollection(this);
				return objects;
			}
		}

		public HierarchicalLayout GraphLayout { get; set; }
		public bool LayoutRecursively { get; set; }

		/// <summary>Space between the bounds and the children.</summary>
		public Margins Padding { get; set; }

		/// <summary>Space between two children placed by the layout.</summary>
		public float ItemSpacing { get; set; }

		/// <summary>The view showing this container as its content.</summary>
		internal DiagramView View { get; set; }

		public bool IsUpdating
		{
			get { return updating > 0; }
		}

		public void BeginUpdate()
		{
			updating++;
		}

		public void EndUpdate()
		{
			if (updating > 0)
				updating--;
			if (updating == 0)
				Invalidate();
		}

		public virtual bool CanDropChild(GraphicObject obj)
		{
			return true;
		}

		public void PerformGraphLayout()
		{
			Arrange();
		}

		protected internal override void Arrange()
		{
			OnLayout(EventArgs.Empty);
		}

		/// <summary>Arranges the children, places them and sizes this container to hold them.</summary>
		protected virtual void OnLayout(EventArgs args)
		{
			foreach (GraphicObject child in Objects)
				if (!(child is Link))
					child.Arrange();
			PlaceChildren();
			FitChildren();
		}

		/// <summary>A row for a left-to-right flow, else a column, each centred.</summary>
		protected virtual void PlaceChildren()
		{
			bool row = GraphLayout != null && GraphLayout.IsHorizontal;
			float breadth = 0;
			foreach (GraphicObject child in Objects)
				if (!(child is Link))
					breadth = Math.Max(breadth, row ? child.Height : child.Width);
			float pos = row ? Padding.Left : Padding.Top;
			foreach (GraphicObject child in InLinkOrder())
			{
				Rectangle2D b = child.Bounds;
				if (row)
				{
					b.X = pos;
					b.Y = Padding.Top + (breadth - b.Height) / 2;
					pos += b.Width + ItemSpacing;
				}
				else
				{
					b.Y = pos;
					b.X = Padding.Left + (breadth - b.Width) / 2;
					pos += b.Height + ItemSpacing;
				}
				child.Bounds = b;
			}
		}

		/// <summary>
		/// The children (links left out) in the order of the links between them: a child comes
		/// after the child its incoming link starts from; unlinked children keep their order.
		/// </summary>
		private List<GraphicObject> InLinkOrder()
		{
			List<GraphicObject> nodes = new List<GraphicObject>();
			foreach (GraphicObject child in Objects)
				if (!(child is Link))
					nodes.Add(child);
			Dictionary<GraphicObject, GraphicObject> previous = new Dictionary<GraphicObject, GraphicObject>();
			foreach (GraphicObject child in Objects)
			{
				Link link = child as Link;
				if (link == null || link.Start == null || link.End == null)
					continue;
				GraphicObject from = ChildHolding(link.Start.Owner), to = ChildHolding(link.End.Owner);
				if (from != null && to != null && from != to && !previous.ContainsKey(to))
					previous[to] = from;
			}
			List<GraphicObject> ordered = new List<GraphicObject>();
			foreach (GraphicObject node in nodes)
				AddAfterPrevious(node, previous, ordered, 0);
			return ordered;
		}

		private static void AddAfterPrevious(GraphicObject node, Dictionary<GraphicObject, GraphicObject> previous, List<GraphicObject> ordered, int depth)
		{
			if (ordered.Contains(node))
				return;
			GraphicObject before;
			if (depth < 1000 && previous.TryGetValue(node, out before))
				AddAfterPrevious(before, previous, ordered, depth + 1);
			if (!ordered.Contains(node))
				ordered.Add(node);
		}

		/// <summary>The direct child that is or holds the object, or null.</summary>
		private GraphicObject ChildHolding(GraphicObject obj)
		{
			while (obj != null && obj.Parent != this)
				obj = obj.Parent;
			return obj;
		}

		/// <summary>Grows to the children (and the text of an auto-sized container), never below MinimumSize.</summary>
		protected void FitChildren()
		{
			float right = 0, bottom = 0;
			bool any = false;
			foreach (GraphicObject child in Objects)
			{
				if (child is Link)
					continue;
				any = true;
				right = Math.Max(right, child.Bounds.X + child.Width);
				bottom = Math.Max(bottom, child.Bounds.Y + child.Height);
			}
			float width = any ? right + Padding.Right : 0;
			float height = any ? bottom + Padding.Bottom : 0;
			if (AutoSize || any)
			{
				SizeF text = MeasureText();
				Width = Math.Max(MinimumSize.Width, Math.Max(width, text.Width));
				Height = Math.Max(MinimumSize.Height, Math.Max(height, text.Height));
			}
		}

		protected virtual void OnChildrenHierarchyChanged(ChildrenHierarchyChangeEventArgs args)
		{
			Invalidate();
		}

		internal void RaiseChildrenHierarchyChanged(GraphicObject child, ChildrenHierarchyChangeAction action)
		{
			OnChildrenHierarchyChanged(new ChildrenHierarchyChangeEventArgs(this, new GraphicObject[] { child }, action));
		}

		protected internal override void Paint(Graphics g)
		{
			RectangleF r = new RectangleF(Bounds.X, Bounds.Y, Width, Height);
			PaintArea(g, r);
			if (Background != null)
				g.DrawRectangle(Pens.DimGray, r.X, r.Y, r.Width, r.Height);
			PaintText(g, r);
			g.TranslateTransform(Bounds.X, Bounds.Y);
			foreach (GraphicObject child in Objects)
				if (!(child is Link))
					child.Paint(g);
			foreach (GraphicObject child in Objects)
				if (child is Link)
					child.Paint(g);
			g.TranslateTransform(-Bounds.X, -Bounds.Y);
		}

		protected internal override GraphicObject HitTest(PointF p)
		{
			if (!Bounds.Contains(p.X, p.Y))
				return null;
			PointF inner = new PointF(p.X - Bounds.X, p.Y - Bounds.Y);
			for (int i = Objects.Count - 1; i >= 0; i--)
			{
				GraphicObject hit = Objects[i].HitTest(inner);
				if (hit != null)
					return hit;
			}
			return this;
		}

		/// <summary>Disposes the children with the container.</summary>
		protected override void Dispose(bool disposing)
		{
			BeginUpdate();
			try
			{
				for (int i = Objects.Count - 1; i >= 0; i--)
					if (i < Objects.Count)
						Objects[i].Dispose();
			}
			finally
			{
				EndUpdate();
			}
		}
	}

	/// <summary>The children of a container; adding sets the parent (taking the child from its old one).</summary>
	public class GraphicObjectCollection : Collection<GraphicObject>
	{
		private readonly GraphicContainer owner;

		internal GraphicObjectCollection(GraphicContainer owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, GraphicObject item)
		{
			if (item.Parent != null && item.Parent != owner)
				item.Parent.Objects.Remove(item);
			item.Parent = owner;
			base.InsertItem(index, item);
			owner.RaiseChildrenHierarchyChanged(item, ChildrenHierarchyChangeAction.Added);
		}

		protected override void RemoveItem(int index)
		{
			GraphicObject item = this[index];
			base.RemoveItem(index);
			item.Parent = null;
			owner.RaiseChildrenHierarchyChanged(item, ChildrenHierarchyChangeAction.Removed);
		}
	}
}
