/*
 * Draws a TileView's items as stacked bands and turns left clicks into item clicks. LayoutItems
 * sets each item's Bounds in content coordinates, and the scroll bar's Value is the offset between
 * content and client coordinates. Layout is redone on every paint and again before each click's
 * hit test. Mouse moves and leaves only invalidate, so the renderer redraws the bands on the next
 * paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.TileViewer
{
    /// <summary>
    /// Shows its items as bands, one under the other, each as wide as the view. The band under
    /// the pointer is highlighted, and a click on an enabled band raises that item's click.
    /// </summary>
    public class TileView : Control
    {
        const int BandMargin = 4;
        const int Spacing = 4;

        TileViewItemCollection items;
        TileViewRenderer renderer;
        VScrollBar vScrollbar;

        public TileView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            items = new TileViewItemCollection(this);
            renderer = new TileViewRenderer(this);
            vScrollbar = new VScrollBar();
            vScrollbar.Dock = DockStyle.Right;
            vScrollbar.Visible = false;
            // Scrolling changes no layout; repainting is enough to draw the bands at the new
            // offset.
            vScrollbar.ValueChanged += delegate { Invalidate(); };
            Controls.Add(vScrollbar);
        }

        protected static IIconService Icons { get { return ServiceContainer.Get<IIconService>(); } }

        public TileViewItemCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// The vertical scroll bar; its Value is the scroll offset of the bands.
        /// </summary>
        public VScrollBar VScrollbar
        {
            get { return vScrollbar; }
        }

        /// <summary>
        /// A band is high enough for a large icon and the two lines of text beside it.
        /// </summary>
        int BandHeight
        {
            get
            {
                // Without an icon service the icon is taken as 32 high. With fonts of 15 and 13
                // the text needs 28, so the band is max(32, 28) + 8 = 40.
                int iconHeight = Icons != null ? Icons.LargeImages.ImageSize.Height : 32;
                int textHeight = renderer.TitleFont.Height + renderer.DescriptionFont.Height;
                return Math.Max(iconHeight, textHeight) + 2 * BandMargin;
            }
        }

        /// <summary>
        /// Sets each item's bounds in content coordinates and the scroll range.
        /// </summary>
        void LayoutItems()
        {
            int bandHeight = BandHeight;
            // This is the top margin plus one band and one spacing per item. For example, 3 bands
            // of 40 give 4 + 3 * 44 = 136; with no items it is 4.
            int contentHeight = BandMargin + items.Count * (bandHeight + Spacing);
            vScrollbar.Visible = contentHeight > ClientSize.Height;
            // Margins are taken off both sides, and the scroll bar's width too while it shows; a
            // negative result is clamped to 0 below.
            int width = ClientSize.Width - 2 * BandMargin - (vScrollbar.Visible ? vScrollbar.Width : 0);
            int y = BandMargin;
            foreach (TileViewItem item in items)
            {
                // The title text is copied on every layout, so a changed item text appears on the
                // next paint.
                item.Title.Text = item.Text;
                item.Bounds = new Rectangle(BandMargin, y, Math.Max(width, 0), bandHeight);
                y += bandHeight + Spacing;
            }
            if (vScrollbar.Visible)
            {
                vScrollbar.Maximum = contentHeight;
                vScrollbar.LargeChange = Math.Max(ClientSize.Height, 1);
                vScrollbar.SmallChange = bandHeight;
                // Pulls the offset back when the content shrank or the view grew. With content 136
                // and client 100, the value stops at 36.
                if (vScrollbar.Value > contentHeight - ClientSize.Height)
                    vScrollbar.Value = Math.Max(contentHeight - ClientSize.Height, 0);
            }
            else
            {
                // With no scroll bar the bands must not stay shifted by an old offset.
                vScrollbar.Value = 0;
            }
        }

        TileViewItem ItemAt(Point clientPoint)
        {
            // The scroll offset is added to turn the client point into content coordinates. The
            // first band containing it wins, and a point in a margin or a gap returns null.
            Point p = new Point(clientPoint.X, clientPoint.Y + vScrollbar.Value);
            foreach (TileViewItem item in items)
            {
                if (item.Bounds.Contains(p))
                    return item;
            }
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Layout runs before drawing, so changed items or size are picked up without any other
            // call.
            LayoutItems();
            renderer.DrawViewBackground(e.Graphics, ClientRectangle);
            renderer.DrawBands(e.Graphics, items);
            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (vScrollbar.Visible)
            {
                // The integer division scrolls one band per full wheel notch of 120, and smaller
                // deltas scroll nothing. A positive delta, wheel up, lowers the value.
                int value = vScrollbar.Value - e.Delta / 120 * vScrollbar.SmallChange;
                // The upper bound is Maximum - LargeChange + 1. For example, 136 - 100 + 1 = 37.
                vScrollbar.Value = Math.Max(0, Math.Min(value, vScrollbar.Maximum - vScrollbar.LargeChange + 1));
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
                return;
            // Bounds are otherwise set only while painting, so they are refreshed here to match
            // the current size and offset before the hit test.
            LayoutItems();
            TileViewItem item = ItemAt(e.Location);
            if (item != null && item.Enabled)
                item.RaiseClick();
        }
    }
}
