// Stands in for ILOG.Diagrammer's TextAppearance and text alignments: where and in which font a
// graphic object draws its text.
using System.Drawing;

namespace ILOG.Diagrammer
{
	public enum VerticalTextAlignment { Top, Center, Bottom }

	public enum HorizontalTextAlignment { Left, Center, Right }

	public class TextAppearance
	{
		public TextAppearance()
		{
			VerticalAlignment = VerticalTextAlignment.Center;
			HorizontalAlignment = HorizontalTextAlignment.Center;
			Margins = new Margins(2, 2, 2, 2);
		}

		public Margins Margins { get; set; }
		public VerticalTextAlignment VerticalAlignment { get; set; }
		public HorizontalTextAlignment HorizontalAlignment { get; set; }
		/// <summary>Null draws with the view's font.</summary>
		public Font Font { get; set; }
	}
}
