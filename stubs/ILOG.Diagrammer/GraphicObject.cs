// Stands in for ILOG.Diagrammer.GraphicObject: an object of a diagram with bounds (relative to its
// parent container), text, anchors, a fill and the editing flags the designer sets; it paints its
// fill, border and text with System.Drawing.
using System;
using System.Drawing;
using System.IO;
using ILOG.Diagrammer.Graphic;

namespace ILOG.Diagrammer
{
	public class GraphicObject : IDisposable
	{
		private string text;
		private Rectangle2D bounds;
		private AnchorCollection anchors;
		private TextAppearance textAppearance;

		public GraphicObject()
		{
			Enabled = true;
			UseDefaultAnchors = true;
			CanSelect = true;
		}

		public event EventHandler TextChanged;

		public string Text
		{
			get { return text; }
			set
			{
				if (text == value)
					return;
				text = value;
				Invalidate();
				if (TextChanged != null)
					TextChanged(this, EventArgs.Empty);
			}
		}

		public string ToolTip { get; set; }
		public GraphicContainer Parent { get; internal set; }
		public bool Enabled { get; set; }
		public bool IsDisposing { get; private set; }
		public bool IsDisposed { get; private set; }

		public AnchorCollection Anchors
		{
			get
			{
				if (anchors == null)
					anchors = new AnchorCollection(this);
				return anchors;
			}
		}

		public bool UseDefaultAnchors { get; set; }
		public bool CanSelect { get; set; }
		public bool CanConnect { get; set; }
		public bool CanCopy { get; set; }
		public bool CanEditText { get; set; }
		public bool CanMove { get; set; }
		public bool CanReparent { get; set; }
		public bool CanResize { get; set; }
		public bool CanRotate { get; set; }
		public bool CanEditControlValue { get; set; }

		public Rectangle2D Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public Size2D Size
		{
			get { return new Size2D(bounds.Width, bounds.Height); }
			set { bounds.Width = value.Width; bounds.Height = value.Height; }
		}

		public float Width
		{
			get { return bounds.Width; }
			set { bounds.Width = value; }
		}

		public float Height
		{
			get { return bounds.Height; }
			set { bounds.Height = value; }
		}

		public Size2D MinimumSize { get; set; }
		public bool AutoSize { get; set; }

		public TextAppearance TextAppearance
		{
			get
			{
				if (textAppearance == null)
					textAppearance = new TextAppearance();
				return textAppearance;
			}
			set { textAppearance = value; }
		}

		public Fill Background { get; set; }

		public bool IsDescendantOf(GraphicContainer container)
		{
			for (GraphicContainer p = Parent; p != null; p = p.Parent)
				if (p == container)
					return true;
			return false;
		}

		/// <summary>The bounds in the coordinates of the given container (an ancestor, or null for the top).</summary>
		public RectangleF GetBoundsIn(GraphicContainer container)
		{
			float x = bounds.X, y = bounds.Y;
			for (GraphicContainer p = Parent; p != null && p != container; p = p.Parent)
			{
				x += p.Bounds.X;
				y += p.Bounds.Y;
			}
			return new RectangleF(x, y, bounds.Width, bounds.Height);
		}

		/// <summary>Sizes an auto-sized object to its text; containers size to their children.</summary>
		protected internal virtual void Arrange()
		{
			if (!AutoSize)
				return;
			SizeF s = MeasureText();
			bounds.Width = Math.Max(MinimumSize.Width, s.Width);
			bounds.Height = Math.Max(MinimumSize.Height, s.Height);
		}

		/// <summary>The size of the text with its margins, empty without text.</summary>
		protected SizeF MeasureText()
		{
			if (string.IsNullOrEmpty(Text))
				return SizeF.Empty;
			SizeF s = Measure.Graphics.MeasureString(Text, TextAppearance.Font ?? Measure.Font);
			Margins m = TextAppearance.Margins;
			return new SizeF(s.Width + m.Left + m.Right + 1, s.Height + m.Top + m.Bottom);
		}

		/// <summary>Repaints the view showing this object, if any.</summary>
		protected void Invalidate()
		{
			GraphicObject top = this;
			while (top.Parent != null)
				top = top.Parent;
			GraphicContainer root = top as GraphicContainer;
			if (root != null && root.View != null)
				root.View.Invalidate();
		}

		/// <summary>The fill painted in the bounds; Background unless a shape has its own.</summary>
		protected virtual Fill PaintFill
		{
			get { return Background; }
		}

		/// <summary>Paints in the coordinates of the parent.</summary>
		protected internal virtual void Paint(Graphics g)
		{
			RectangleF r = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			PaintArea(g, r);
			PaintText(g, r);
		}

		protected virtual void PaintArea(Graphics g, RectangleF r)
		{
			if (PaintFill != null)
				using (Brush b = PaintFill.CreateBrush(r))
					g.FillRectangle(b, r);
		}

		protected void PaintText(Graphics g, RectangleF r)
		{
			if (string.IsNullOrEmpty(Text))
				return;
			Margins m = TextAppearance.Margins;
			RectangleF t = new RectangleF(r.X + m.Left, r.Y + m.Top, r.Width - m.Left - m.Right, r.Height - m.Top - m.Bottom);
			using (StringFormat f = new StringFormat())
			{
				f.Alignment = Align(TextAppearance.HorizontalAlignment == HorizontalTextAlignment.Left, TextAppearance.HorizontalAlignment == HorizontalTextAlignment.Right);
				f.LineAlignment = Align(TextAppearance.VerticalAlignment == VerticalTextAlignment.Top, TextAppearance.VerticalAlignment == VerticalTextAlignment.Bottom);
				g.DrawString(Text, TextAppearance.Font ?? Measure.Font, Enabled ? Brushes.Black : Brushes.Gray, t, f);
			}
		}

		private static StringAlignment Align(bool near, bool far)
		{
			return near ? StringAlignment.Near : far ? StringAlignment.Far : StringAlignment.Center;
		}

		/// <summary>The deepest object under the point (in the parent's coordinates), or null.</summary>
		protected internal virtual GraphicObject HitTest(PointF p)
		{
			return bounds.Contains(p.X, p.Y) ? this : null;
		}

		/// <summary>Reads a GraphicSymbol written in the library's XML form (Path children with Data, Fill, DataTransform).</summary>
		public static GraphicObject FromXmlStream(Stream stream)
		{
			return GraphicSymbol.Read(stream);
		}

		public void Dispose()
		{
			if (IsDisposed || IsDisposing)
				return;
			IsDisposing = true;
			Dispose(true);
			if (Parent != null)
				Parent.Objects.Remove(this);
			IsDisposing = false;
			IsDisposed = true;
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
