/*
 * Extends the designer color theme with one fill for each kind of script shape. Each method builds
 * a new diagonal linear gradient from (0,0) to (1,1) that starts at BaseColor and ends at a fixed
 * color for that kind. A new object is built on every call, so shapes never share a fill instance.
 * The task-list fill and the criteria fill use the same end color.
 */
using System.Drawing;
using ILOG.Diagrammer;
using JALLELIX.Windows.Forms.Designer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class ColorTheme : Designer.ColorTheme
	{
		public Fill GetCollapsedFillPattern()
		{
			var pat = new LinearGradientFill { P1 = new Point2D(0, 0), P2 = new Point2D(1, 1) };
			pat.StartColor = BaseColor;
			pat.EndColor = Color.FromArgb(27, 69, 179);
			return pat;
		}


		public Fill GetConditionFillPattern()
		{
			var pat = new LinearGradientFill { P1 = new Point2D(0, 0), P2 = new Point2D(1, 1) };
			pat.StartColor = BaseColor;
			pat.EndColor = Color.FromArgb(237, 170, 42);
			return pat;
		}


		/// <summary>
		/// This returns the same gradient as GetCriteriaFillPattern, so the two kinds of shape look
		/// alike.
		/// </summary>
		public Fill GetTaskListFillPattern()
		{
			var pat = new LinearGradientFill { P1 = new Point2D(0, 0), P2 = new Point2D(1, 1) };
			pat.StartColor = BaseColor;
			pat.EndColor = Color.FromArgb(42, 146, 184);
			return pat;
		}


		public Fill GetCriteriaFillPattern()
		{
			var pat = new LinearGradientFill { P1 = new Point2D(0, 0), P2 = new Point2D(1, 1) };
			pat.StartColor = BaseColor;
			pat.EndColor = Color.FromArgb(42, 146, 184);
			return pat;
		}


		public Fill GetTaskFillPattern()
		{
			var pat = new LinearGradientFill { P1 = new Point2D(0, 0), P2 = new Point2D(1, 1) };
			pat.StartColor = BaseColor;
			pat.EndColor = Color.FromArgb(173, 207, 38);
			return pat;
		}
	}
}
