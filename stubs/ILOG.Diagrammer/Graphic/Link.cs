// Stands in for ILOG.Diagrammer.Graphic.Link: a line with an arrow head from one anchor to another,
// with its text at the middle.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ILOG.Diagrammer.Graphic
{
	public enum LinkShapeType { Straight, Polyline, Orthogonal }

	public class Link : GraphicObject
	{
		public Link(Anchor start, Anchor end)
		{
			Start = start;
			End = end;
		}

		public Anchor Start { get; private set; }
		public Anchor End { get; private set; }
		public LinkShapeType ShapeType { get; set; }
		public bool CutAtText { get; set; }

		/// <summary>Drawn in the parent's coordinates, where both anchors' owners are descendants.</summary>
		protected internal override void Paint(Graphics g)
		{
			if (Start == null || End == null || Start.Owner == null || End.Owner == null || Parent == null)
				return;
			PointF a = Start.GetPoint(Parent);
			PointF b = End.GetPoint(Parent);
			using (Pen pen = new Pen(Color.DimGray, 1.5f))
			{
				pen.CustomEndCap = new AdjustableArrowCap(4, 4);
				g.DrawLine(pen, a, b);
			}
			if (!string.IsNullOrEmpty(Text))
				g.DrawString(Text, Measure.Font, Brushes.Black, (a.X + b.X) / 2 + 3, (a.Y + b.Y) / 2 - 6);
		}

		protected internal override GraphicObject HitTest(PointF p)
		{
			return null;
		}

		protected internal override void Arrange()
		{
		}
	}
}
