// Stands in for ILOG.Diagrammer.Graphic.Basic2DShape and Rect: a shape (ellipse, rectangle or
// rounded rectangle) painted with its fill, a border and its text.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ILOG.Diagrammer.Graphic
{
	public enum Basic2DShapeType { Rectangle, RoundedRectangle, Ellipse }

	public class Basic2DShape : GraphicContainer
	{
		public Basic2DShape()
		{
			ShapeType = Basic2DShapeType.Rectangle;
			Fill = new SolidFill(Color.White);
		}

		public Basic2DShapeType ShapeType { get; set; }
		public Fill Fill { get; set; }

		protected override Fill PaintFill
		{
			get { return Fill; }
		}

		protected override void PaintArea(Graphics g, RectangleF r)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				if (ShapeType == Basic2DShapeType.Ellipse)
					path.AddEllipse(r);
				else if (ShapeType == Basic2DShapeType.RoundedRectangle && r.Width > 12 && r.Height > 12)
				{
					path.AddArc(r.X, r.Y, 12, 12, 180, 90);
					path.AddArc(r.Right - 12, r.Y, 12, 12, 270, 90);
					path.AddArc(r.Right - 12, r.Bottom - 12, 12, 12, 0, 90);
					path.AddArc(r.X, r.Bottom - 12, 12, 12, 90, 90);
					path.CloseFigure();
				}
				else
					path.AddRectangle(r);
				if (PaintFill != null)
					using (Brush b = PaintFill.CreateBrush(r))
						g.FillPath(b, path);
				g.DrawPath(Pens.DimGray, path);
			}
		}

		protected internal override void Paint(Graphics g)
		{
			RectangleF r = new RectangleF(Bounds.X, Bounds.Y, Width, Height);
			PaintArea(g, r);
			PaintText(g, r);
		}
	}

	public class Rect : Basic2DShape
	{
	}
}
