/*
 * Builds a new fill from BaseColor, which is white unless set, on each call: solid fills for the
 * legend and description, and a vertical gradient for the title.
 */
using System.Drawing;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// Colours of the legend boxes: gradients from the base colour.
	/// </summary>
	public class ColorTheme
	{
		private Color baseColor = Color.White;

		public Color BaseColor
		{
			get { return baseColor; }
			set { baseColor = value; }
		}

		public Fill GetLegendFillPattern()
		{
			return new SolidFill(BaseColor);
		}

		public Fill GetTitleFillPattern()
		{
			// The gradient runs from P1 down to P2, fading from BaseColor into a fixed colour.
			var pat = new LinearGradientFill { P1 = new Point2D(0, 0), P2 = new Point2D(0, 1) };
			pat.StartColor = BaseColor;
			pat.EndColor = Color.FromArgb(200, 210, 230);
			return pat;
		}

		public Fill GetDescriptionFillPattern()
		{
			return new SolidFill(BaseColor);
		}
	}
}
