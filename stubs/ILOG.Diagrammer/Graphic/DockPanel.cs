// Stands in for ILOG.Diagrammer.Graphic.DockPanel: children docked at the top are stacked and
// stretched to the panel's width; the rest go below them.
using System;
using System.Collections.Generic;

namespace ILOG.Diagrammer.Graphic
{
	public enum DockStyle { None, Top, Bottom, Left, Right, Fill }

	public class DockPanel : ObjectsControl
	{
		private readonly Dictionary<GraphicObject, DockStyle> docks = new Dictionary<GraphicObject, DockStyle>();

		public DockPanel()
		{
			Padding = new Margins(0, 0, 0, 0);
			ItemSpacing = 0;
		}

		public void SetDock(GraphicObject obj, DockStyle dock)
		{
			docks[obj] = dock;
		}

		public DockStyle GetDock(GraphicObject obj)
		{
			DockStyle dock;
			return docks.TryGetValue(obj, out dock) ? dock : DockStyle.None;
		}

		protected override void PlaceChildren()
		{
			float width = MinimumSize.Width;
			foreach (GraphicObject child in Objects)
				if (!(child is Link))
					width = Math.Max(width, child.Width);
			float y = 0;
			foreach (GraphicObject child in Objects)
			{
				if (child is Link)
					continue;
				child.Bounds = new Rectangle2D(0, y, GetDock(child) == DockStyle.None ? child.Width : width, child.Height);
				y += child.Height;
			}
		}
	}
}
