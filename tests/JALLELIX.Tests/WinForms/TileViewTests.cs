/*
 * Tests that a TileView passes a left click only to the enabled tile under the pointer. The click
 * is simulated by reading the tile's non-public bounds and invoking the control's protected
 * mouse-click handler through reflection.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.TileViewer;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class TileViewTests
	{
		class Tile : TileViewItem
		{
			public int Clicks;

			protected override void OnClick()
			{
				Clicks++;
			}
		}

		static void ClickOn(TileView view, TileViewItem item)
		{
			// The center of the bounds is clicked. For example, bounds at 10, 20 with size 100 by
			// 40 give the point 60, 40.
			Rectangle bounds = (Rectangle)typeof(TileViewItem).GetProperty("Bounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
			Point center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0) });
		}

		[Fact]
		public void TileViewRaisesTheClickOfTheEnabledTileUnderThePointer()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					TileView view = new TileView();
					view.Dock = DockStyle.Fill;
					Tile sign = new Tile { Text = "Sign a file", Description = "Creates a signature", Enabled = true };
					Tile verify = new Tile { Text = "Verify", Description = "Checks a signature", Enabled = true };
					Tile locked = new Tile { Text = "Locked", Enabled = false };
					view.Items.Add(sign);
					view.Items.Add(verify);
					view.Items.Add(locked);
					form.Controls.Add(view);
					form.Show();
					// Refresh paints the view at once, before the test reads any tile's bounds.
					view.Refresh();

					ClickOn(view, verify);
					ClickOn(view, locked);
					// Sign is never clicked and keeps zero. Locked is disabled, so its click is
					// expected to be ignored.
					Assert.Equal(0, sign.Clicks);
					Assert.Equal(1, verify.Clicks);
					Assert.Equal(0, locked.Clicks);
				}
			});
		}
	}
}
