/*
 * Picker for a HatchStyle value that starts at Cross, with text editing off. A nested editor
 * paints each value as a swatch filled with that hatch pattern in window-text and window colours.
 * The editor offers no UI of its own and only renders.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace JALLELIX.Windows.Forms.Pickers
{
	public class HatchStylePicker : PickerBase
	{
		#region Constructor

		public HatchStylePicker()
			: base(typeof(HatchStyle))
		{
            this.Value = HatchStyle.Cross;
            this.Editor = new HatchStyleEditor();

			this.TextEditable = false;
		}

		#endregion

		#region Public Member Variables

		public new HatchStyle Value
		{
            get { return (HatchStyle)base.Value; }
			set { base.Value = value; }
		}

		#endregion

		#region HatchStyleEditor

        private class HatchStyleEditor : UITypeEditor
		{
            public HatchStyleEditor()
				: base()
			{
			}

			#region Public Override Methods / Properties

			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				return UITypeEditorEditStyle.None;
			}

			public override bool GetPaintValueSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override void PaintValue(PaintValueEventArgs e)
			{
				// A null value leaves the area unpainted.
				if (e.Value != null)
				{
                    HatchStyle hatchStyle = (HatchStyle)e.Value;
	
					Rectangle paintTo = e.Bounds;
                    Brush brush = new HatchBrush(hatchStyle, SystemColors.WindowText, SystemColors.Window);

					try
					{
						GraphicsState state = e.Graphics.Save();
                        // Anchoring the pattern at the swatch's top-left corner makes every swatch
                        // start the pattern at the same phase, wherever it is drawn.
                        e.Graphics.RenderingOrigin = new Point(paintTo.X, paintTo.Y);
                        e.Graphics.FillRectangle(brush, paintTo);
						e.Graphics.Restore(state);
					}
					finally
					{
                        // This runs in finally, so the brush is freed even if filling throws.
                        brush.Dispose();
					}
				}
			}

			#endregion
		}

		#endregion
	}
}
