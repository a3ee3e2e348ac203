/*
 * Picker control holding a Color that starts at white; Value casts the base picker's stored object
 * to Color.
 */
using System.Drawing;

namespace JALLELIX.Windows.Forms.Pickers
{
	public class ColorPicker : PickerBase
	{
		#region Constructor

		public ColorPicker()
			: base(typeof(Color))
		{
			this.Value = Color.White;
		}

		#endregion

		#region Public Member Variables

		public new Color Value
		{
			get { return (Color)base.Value; }
			set { base.Value = value; }
		}

		#endregion
	}
}
