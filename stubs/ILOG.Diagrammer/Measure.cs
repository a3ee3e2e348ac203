// Part of the ILOG.Diagrammer stand-in: the Graphics and font used to measure text when laying out.
using System.Drawing;
using System.Windows.Forms;

namespace ILOG.Diagrammer
{
	internal static class Measure
	{
		private static Graphics graphics;

		public static Graphics Graphics
		{
			get
			{
				if (graphics == null)
					graphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
				return graphics;
			}
		}

		public static Font Font
		{
			get { return Control.DefaultFont; }
		}
	}
}
