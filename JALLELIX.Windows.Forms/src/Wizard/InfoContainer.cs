using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Wizard
{
	/// <summary>
	/// A page body for the first or last page of a <see cref="Wizard"/>: an image along the left
	/// side and a page title above the contained controls.
	/// </summary>
	public class InfoContainer : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InfoContainer"/> class.
		/// </summary>
		public InfoContainer()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// Gets or sets the page title, drawn large at the top right of the image.
		/// </summary>
		[Category("Appearance")]
		public string PageTitle
		{
			get
			{
				return this.pageTitle;
			}
			set
			{
				this.pageTitle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the image drawn along the left side.
		/// </summary>
		[Category("Appearance")]
		public Image Image
		{
			get
			{
				return this.image;
			}
			set
			{
				this.image = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Draws the image and the page title.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int left = 164;
			if (this.image != null)
			{
				e.Graphics.DrawImage(this.image, 0, 0, this.image.Width, this.image.Height);
				left = this.image.Width;
			}
			using (Font titleFont = new Font(this.Font.FontFamily, 12F, FontStyle.Bold))
			{
				TextRenderer.DrawText(e.Graphics, this.pageTitle, titleFont, Rectangle.FromLTRB(left + 15, 16, this.ClientSize.Width - 8, 70), this.ForeColor, TextFormatFlags.WordBreak);
			}
		}

		private string pageTitle;
		private Image image;
	}
}
