// Stands in for ILOG.Diagrammer's fills (Fill, SolidFill, LinearGradientFill): each makes the
// System.Drawing brush that paints a shape's area.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ILOG.Diagrammer
{
	public abstract class Fill
	{
		public abstract Brush CreateBrush(RectangleF area);
	}

	public class SolidFill : Fill
	{
		public SolidFill() { }
		public SolidFill(Color color) { Color = color; }
		public Color Color { get; set; }
		public override Brush CreateBrush(RectangleF area) { return new SolidBrush(Color); }
	}

	/// <summary>P1 and P2 are relative to the area: (0,0) its top left, (1,1) its bottom right.</summary>
	public class LinearGradientFill : Fill
	{
		public Point2D P1 { get; set; }
		public Point2D P2 { get; set; }
		public Color StartColor { get; set; }
		public Color EndColor { get; set; }

		public override Brush CreateBrush(RectangleF area)
		{
			PointF p1 = new PointF(area.X + P1.X * area.Width, area.Y + P1.Y * area.Height);
			PointF p2 = new PointF(area.X + P2.X * area.Width, area.Y + P2.Y * area.Height);
			if (p1 == p2 || area.Width < 1 || area.Height < 1)
				return new SolidBrush(StartColor);
			return new LinearGradientBrush(p1, p2, StartColor, EndColor);
		}
	}
}
