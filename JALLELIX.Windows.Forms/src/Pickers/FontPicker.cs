/*
 * Picker control holding a Font that starts at the system default font; Value casts the base
 * picker's stored object to Font.
 */
using System.Drawing;

namespace JALLELIX.Windows.Forms.Pickers
{
	public class FontPicker : PickerBase
	{
		#region Constructor

		public FontPicker()
			: base(typeof(Font))
		{
			this.Value = SystemFonts.DefaultFont;
		}

		#endregion

		#region Public Member Variables

		public new Font Value
		{
			get { return (Font)base.Value; }
			set { base.Value = value; }
		}

		#endregion
	}
}
