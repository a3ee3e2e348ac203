using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Wizard
{
	/// <summary>
	/// The band at the top of a <see cref="WizardPage"/>: a title, a description and an image.
	/// </summary>
	public class Header : Control
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Header"/> class.
		/// </summary>
		public Header()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			this.Size = new Size(400, 64);
		}

		/// <summary>
		/// Gets or sets the title, drawn in bold.
		/// </summary>
		[Category("Appearance")]
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the description, drawn under the title.
		/// </summary>
		[Category("Appearance")]
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the image drawn at the right.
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
		/// Draws the title, the description, the image and a line at the bottom.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle bounds = this.ClientRectangle;
			int textRight = bounds.Right - 8;
			if (this.image != null)
			{
				int y = (bounds.Height - this.image.Height) / 2;
				e.Graphics.DrawImage(this.image, bounds.Right - this.image.Width - 8, y, this.image.Width, this.image.Height);
				textRight -= this.image.Width + 8;
			}
			using (Font bold = new Font(this.Font, FontStyle.Bold))
			{
				TextRenderer.DrawText(e.Graphics, this.title, bold, new Rectangle(16, 8, textRight - 16, bold.Height + 2), this.ForeColor, TextFormatFlags.EndEllipsis);
				TextRenderer.DrawText(e.Graphics, this.description, this.Font, Rectangle.FromLTRB(32, 12 + bold.Height, textRight, bounds.Bottom - 4), this.ForeColor, TextFormatFlags.WordBreak);
			}
			ControlPaint.DrawBorder3D(e.Graphics, 0, bounds.Bottom - 2, bounds.Width, 2, Border3DStyle.Etched, Border3DSide.Top);
		}

		private string title;
		private string description;
		private Image image;
	}
}
