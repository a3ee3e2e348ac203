namespace JALLELIX.Evnotia.WinControls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// A progress bar for work of unknown length: a point runs across the bar and starts again
	/// from the left. With the graphic type the bar is tiled with NormalImage and the point is
	/// PointImage; without images both are painted in the system colours.
	/// </summary>
	public class InfiniteProgress : Control
	{
		public enum OSProgressTypeConstants
		{
			osGRAPHICTYPE,
		}

		private const int pointWidth = 40;
		private const int step = 10;

		private Image normalImage;
		private Image pointImage;
		private bool showBorder = true;
		private int position;
		private OSProgressTypeConstants progressType;
		private Timer timer;

		public InfiniteProgress()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			this.timer = new Timer();
			this.timer.Interval = 100;
			this.timer.Tick += new EventHandler(this.Timer_Tick);
		}

		[DefaultValue(null)]
		public Image NormalImage
		{
			get { return this.normalImage; }
			set { this.normalImage = value; this.Invalidate(); }
		}

		[DefaultValue(null)]
		public Image PointImage
		{
			get { return this.pointImage; }
			set { this.pointImage = value; this.Invalidate(); }
		}

		/// <summary>
		/// While true, the point moves on by itself every AutoProgressSpeed milliseconds.
		/// </summary>
		[DefaultValue(false)]
		public bool AutoProgress
		{
			get { return this.timer.Enabled; }
			set { this.timer.Enabled = value; }
		}

		[DefaultValue((short)100)]
		public short AutoProgressSpeed
		{
			get { return (short)this.timer.Interval; }
			set { this.timer.Interval = Math.Max((short)1, value); }
		}

		/// <summary>
		/// The left edge of the point, in pixels; past the right edge it starts again at 0.
		/// </summary>
		[DefaultValue(0)]
		public int Position
		{
			get { return this.position; }
			set
			{
				this.position = (value > this.Width) ? 0 : Math.Max(0, value);
				this.Invalidate();
			}
		}

		[DefaultValue(OSProgressTypeConstants.osGRAPHICTYPE)]
		public OSProgressTypeConstants ProgressType
		{
			get { return this.progressType; }
			set { this.progressType = value; this.Invalidate(); }
		}

		[DefaultValue(true)]
		public bool ShowBorder
		{
			get { return this.showBorder; }
			set { this.showBorder = value; this.Invalidate(); }
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			this.Position = this.position + step;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;
			if (this.normalImage != null)
			{
				for (int x = 0; x < this.Width; x += this.normalImage.Width)
					g.DrawImage(this.normalImage, x, 0, this.normalImage.Width, this.Height);
			}
			else
			{
				g.FillRectangle(SystemBrushes.Control, this.ClientRectangle);
			}

			if (this.pointImage != null)
				g.DrawImage(this.pointImage, this.position, 0, this.pointImage.Width, this.Height);
			else
				g.FillRectangle(SystemBrushes.Highlight, this.position, 0, pointWidth, this.Height);

			if (this.showBorder)
				ControlPaint.DrawBorder3D(g, this.ClientRectangle, Border3DStyle.SunkenOuter);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
