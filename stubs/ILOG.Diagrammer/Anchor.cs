// Stands in for ILOG.Diagrammer's anchors (Anchor, BoundsAnchor, their enums and collection):
// points on an object's bounds where links start and end.
using System.Collections.ObjectModel;
using System.Drawing;

namespace ILOG.Diagrammer
{
	public enum AnchorPosition { Center, Left, Right, TopCenter, BottomCenter, Bottom }

	public enum AnchorConnectionType { ManyConnections, Input, Output, InOnly, OutOnly, InputOnly, OutputOnly }

	public class Anchor
	{
		public AnchorConnectionType ConnectionType { get; set; }

		/// <summary>The object whose Anchors hold this anchor.</summary>
		public GraphicObject Owner { get; internal set; }

		/// <summary>The point in the coordinates of the given container.</summary>
		public virtual PointF GetPoint(GraphicContainer relativeTo)
		{
			RectangleF r = Owner.GetBoundsIn(relativeTo);
			return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
		}
	}

	public class BoundsAnchor : Anchor
	{
		public BoundsAnchor(AnchorPosition position) { Position = position; }

		public AnchorPosition Position { get; set; }

		public override PointF GetPoint(GraphicContainer relativeTo)
		{
			RectangleF r = Owner.GetBoundsIn(relativeTo);
			switch (Position)
			{
				case AnchorPosition.Left: return new PointF(r.Left, r.Top + r.Height / 2);
				case AnchorPosition.Right: return new PointF(r.Right, r.Top + r.Height / 2);
				case AnchorPosition.TopCenter: return new PointF(r.Left + r.Width / 2, r.Top);
				case AnchorPosition.Bottom:
				case AnchorPosition.BottomCenter: return new PointF(r.Left + r.Width / 2, r.Bottom);
				default: return base.GetPoint(relativeTo);
			}
		}
	}

	public class AnchorCollection : Collection<Anchor>
	{
		private readonly GraphicObject owner;

		internal AnchorCollection(GraphicObject owner) { this.owner = owner; }

		protected override void InsertItem(int index, Anchor item)
		{
			item.Owner = owner;
			base.InsertItem(index, item);
		}
	}
}
