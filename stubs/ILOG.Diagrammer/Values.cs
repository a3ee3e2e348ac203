// Stands in for the value types of ILOG.Diagrammer (Point2D, Size2D, Rectangle2D, Margins): plain
// float coordinates as the designer passes them.
namespace ILOG.Diagrammer
{
	public struct Point2D
	{
		public Point2D(float x, float y) { X = x; Y = y; }
		public float X;
		public float Y;
	}

	public struct Size2D
	{
		public Size2D(float width, float height) { Width = width; Height = height; }
		public float Width;
		public float Height;
	}

	public struct Rectangle2D
	{
		public Rectangle2D(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public bool Contains(float x, float y) { return x >= X && y >= Y && x < X + Width && y < Y + Height; }
	}

	public struct Margins
	{
		public Margins(float left, float right, float top, float bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
		public float Left;
		public float Right;
		public float Top;
		public float Bottom;
	}
}
