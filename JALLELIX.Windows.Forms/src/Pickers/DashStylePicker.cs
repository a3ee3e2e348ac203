/*
 * Picker for a DashStyle value that starts at Solid and shows each value as a sample line drawn by
 * a nested editor, with no text entry. The constructor installs that editor, turns off text
 * editing and the value frame, and sets the painted area to 40 wide. PaintValue then draws
 * whatever value the picker hands it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace JALLELIX.Windows.Forms.Pickers
{
	public class DashStylePicker : PickerBase
	{
		#region Constructor

		public DashStylePicker()
			: base(typeof(DashStyle))
		{
			this.Value = DashStyle.Solid;
			this.Editor = new DashStyleEditor();

			this.TextEditable = false;
			this.PaintValueFrame = false;
            this.PaintValueWidth = 40;
		}

		#endregion

		#region Public Member Variables

		public new DashStyle Value
		{
			get { return (DashStyle)base.Value; }
			set { base.Value = value; }
		}

		#endregion

		#region DashStyleEditor

		private class DashStyleEditor : UITypeEditor
		{
			public DashStyleEditor()
				: base()
			{
			}

			#region Public Override Methods / Properties

			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				// None means this editor opens no dropdown or dialog of its own; it is used only
				// for painting.
				return UITypeEditorEditStyle.None;
			}

			public override bool GetPaintValueSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override void PaintValue(PaintValueEventArgs e)
			{
				// A null value paints nothing and leaves the area as the caller left it.
				if (e.Value != null)
				{
					DashStyle dashStyle = (DashStyle)e.Value;
	
					Rectangle paintTo = e.Bounds;
					// This is the vertical centre of the bounds: Y 2 and Height 16 give y 10, so
					// the line runs across the middle from Left to Right.
					int y = paintTo.Y + paintTo.Height / 2;
					Point lineStart = new Point(paintTo.Left, y);
					Point lineEnd = new Point(paintTo.Right, y);

					Pen pen = new Pen(SystemColors.WindowText);
					pen.DashStyle = dashStyle;
					pen.Width = 2;

					Brush brushWindow = new SolidBrush(SystemColors.Window);

					try
					{
						GraphicsState state = e.Graphics.Save();
						// Filling with the window colour first clears whatever was drawn there
						// before the line goes on top.
						e.Graphics.FillRectangle(brushWindow, paintTo);
						e.Graphics.DrawLine(pen, lineStart, lineEnd);
						e.Graphics.Restore(state);
					}
					finally
					{
						// These run in finally, so the pen and brush are released even if drawing
						// throws.
						pen.Dispose();
						brushWindow.Dispose();
					}
				}
			}

			#endregion
		}

		#endregion
	}
}
