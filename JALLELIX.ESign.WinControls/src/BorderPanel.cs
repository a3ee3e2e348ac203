/*
 * Panel that paints a one-colour border on chosen sides after normal painting. OnPaint reads
 * DrawBorder, BorderColor, BorderWidth and BorderSite. Only a BorderSite change or a resize
 * triggers a repaint, so the other three properties take effect at the next paint.
 */
#region Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace JALLELIX.ESign.WinControls
{
	public class BorderPanel : Panel
	{
		#region Private Fields

		private bool drawBorder = true;
		private Color borderColor = Color.Black;
		private int borderWidth = 1;
		private AnchorStyles allBorders =
			AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		/// <summary>
		/// Sides that OnPaint draws. OnPaint compares this with allBorders to choose between one
		/// rectangle and separate lines.
		/// </summary>
		private AnchorStyles borderSite =
			AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		#endregion

		#region Public Properties

		[DefaultValue(true)]
		public bool DrawBorder
		{
			get { return drawBorder; }
			set { drawBorder = value; }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; }
		}

		[DefaultValue(1)]
		public int BorderWidth
		{
			get { return borderWidth; }
			set { borderWidth = value; }
		}

		[DefaultValue(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)]
		public AnchorStyles BorderSite
		{
			get { return borderSite; }
			set
			{
				// Assigning the current value does nothing and causes no repaint.
				if (value != borderSite)
				{
					borderSite = value;
					OnBorderSiteChanged();
				}
			}
		}
		#endregion

		#region Protected Methods

		protected virtual void OnBorderSiteChanged()
		{
			// Before the handle exists there is nothing to invalidate, and the first paint reads
			// the new value anyway.
			if (IsHandleCreated)
			{
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (drawBorder)
			{
				// Width-1 and Height-1 keep the right and bottom edges on the last visible pixel.
				// For example, a 100x50 panel gives corners (0,0) and (99,49).
				Rectangle inset = new Rectangle(0, 0, Width - 1, Height - 1);

				//draw rectangle
				if (borderSite == allBorders)
				{
					using (Pen borderPen = new Pen(borderColor, borderWidth))
						e.Graphics.DrawRectangle(borderPen, inset);
				}
				else
				{
					// Because inset starts at (0,0), its Width and Height double as the right and
					// bottom coordinates. With BorderSite set to None, no line is drawn.
					using (Pen borderPen = new Pen(borderColor, borderWidth))
					{
						//right
						if ((borderSite & AnchorStyles.Right) == AnchorStyles.Right)
							e.Graphics.DrawLine(borderPen, inset.Width, inset.Y, inset.Width, inset.Height);

						//top
						if ((borderSite & AnchorStyles.Top) == AnchorStyles.Top)
							e.Graphics.DrawLine(borderPen, inset.X, inset.Y, inset.Width, inset.Y);

						//left
						if ((borderSite & AnchorStyles.Left) == AnchorStyles.Left)
							e.Graphics.DrawLine(borderPen, inset.X, inset.Y, inset.X, inset.Height);

						//bottom
						if ((borderSite & AnchorStyles.Bottom) == AnchorStyles.Bottom)
							e.Graphics.DrawLine(borderPen, inset.X, inset.Height, inset.Width, inset.Height);
					}
				}
			}
		}

		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);

			// Invalidating redraws the border at the new edges, so no lines remain at the old
			// size.
			if (drawBorder)
			{
				Invalidate();
			}
		}
		#endregion
	}
}
