// Stands in for the diagram view control of ILOG.Diagrammer: a Windows Forms control that shows
// one GraphicContainer (Content), lays it out and paints it, selects objects by click (Selection),
// shows the selected object in an attached PropertyGrid and tracks whether the diagram changed.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ILOG.Diagrammer
{
	public class DiagramView : ScrollableControl, ISupportInitialize
	{
		private GraphicContainer content;
		private PropertyGrid propertyGrid;
		private bool isDirty;

		public DiagramView()
		{
			Selection = new Selection(this);
			SelectionStyle = new SelectionStyle();
			BackColor = Color.White;
			DoubleBuffered = true;
			AutoScroll = true;
		}

		public event EventHandler Change;
		public event ContentChangeEventHandler ContentChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GraphicContainer Content
		{
			get { return content; }
			set
			{
				if (content == value)
					return;
				GraphicContainer old = content;
				if (old != null)
					old.View = null;
				content = value;
				Selection.ClearSelection();
				if (content != null)
				{
					content.View = this;
					content.PerformGraphLayout();
				}
				if (ContentChanged != null)
					ContentChanged(this, new ContentChangeEventArgs(old, content));
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Selection Selection { get; private set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectionStyle SelectionStyle { get; private set; }

		/// <summary>Shows the primary selection; an edit made in it marks the diagram changed.</summary>
		public PropertyGrid PropertyGrid
		{
			get { return propertyGrid; }
			set
			{
				if (propertyGrid != null)
					propertyGrid.PropertyValueChanged -= OnPropertyValueChanged;
				propertyGrid = value;
				if (propertyGrid != null)
					propertyGrid.PropertyValueChanged += OnPropertyValueChanged;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDirty
		{
			get { return isDirty; }
			set
			{
				isDirty = value;
				if (Change != null)
					Change(this, EventArgs.Empty);
			}
		}

		private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			IsDirty = true;
			Invalidate();
		}

		protected virtual object GetSelectionObjectForPropertyGrid(GraphicObject obj)
		{
			return obj;
		}

		internal void OnSelectionChanged()
		{
			if (propertyGrid != null)
				propertyGrid.SelectedObject = Selection.PrimarySelection != null
					? GetSelectionObjectForPropertyGrid(Selection.PrimarySelection) : null;
			Invalidate();
		}

		/// <summary>Scrolls to the rectangle's corner and lets the view scroll over its size.</summary>
		public void ShowAllInRectangle(Rectangle rectangle, bool animate)
		{
			// The animate argument is ignored in this stub, which moves the view at once; the
			// library's view animates the change when it is true.
			AutoScrollMinSize = new Size(rectangle.Right + 20, rectangle.Bottom + 20);
			AutoScrollPosition = new Point(rectangle.X, rectangle.Y);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (content == null)
				return;
			content.PerformGraphLayout();
			AutoScrollMinSize = new Size((int)(content.Bounds.X + content.Width) + 20, (int)(content.Bounds.Y + content.Height) + 20);
			Graphics g = e.Graphics;
			g.TranslateTransform(AutoScrollPosition.X + 10, AutoScrollPosition.Y + 10);
			content.Paint(g);
			using (Pen pen = new Pen(SelectionStyle.ForeColor, 2))
				foreach (GraphicObject obj in Selection.GetSelectedObjects())
				{
					RectangleF r = obj.GetBoundsIn(null);
					g.DrawRectangle(pen, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
				}
		}

		/// <summary>Selects the innermost selectable object under the mouse.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (content == null)
				return;
			GraphicObject hit = content.HitTest(new PointF(e.X - AutoScrollPosition.X - 10, e.Y - AutoScrollPosition.Y - 10));
			while (hit != null && !hit.CanSelect)
				hit = hit.Parent;
			Selection.ClearSelection();
			if (hit != null)
				Selection.AddSelectedObject(hit);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class SelectionStyle
	{
		public SelectionStyle()
		{
			ForeColor = Color.Blue;
		}

		public Color ForeColor { get; set; }
	}
}
