/*
 * Paints a TileView: a window-coloured background, then each tile as a band with a centred large
 * icon and a bold title, followed by an optional description. Hover state is recomputed from the
 * current mouse position on every paint, which gives the band a gradient and the title an
 * underline. Band bounds are kept in content coordinates and shifted by the vertical scroll bar
 * before drawing. Each title's drawn rectangle is written back to its item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace JALLELIX.Windows.Forms.TileViewer
{
    class TileViewRenderer
    {
        TileView view;
        public TileViewRenderer(TileView view)
        {
            this.view = view;
        }
        /// <summary>
        /// Looked up from ServiceContainer on every access. Icon size and image indices come from
        /// its large image list.
        /// </summary>
        protected static IIconService Icons { get { return ServiceContainer.Get<IIconService>(); } }

        Font titleFont;
        public Font TitleFont
        {
            get
            {
                // Created from the view's font on first use and cached for later paints.
                if (titleFont == null)
                    titleFont = new Font(view.Font, FontStyle.Bold);
                return titleFont;
            }
        }

        Font underlineFont;
        Font UnderlineFont
        {
            get
            {
                if (underlineFont == null)
                    underlineFont = new Font(TitleFont, FontStyle.Bold | FontStyle.Underline);
                return underlineFont;
            }
        }

        public Font DescriptionFont
        {
            get { return view.Font; }
        }

        public void DrawViewBackground(Graphics g, Rectangle rect)
        {
            g.FillRectangle(SystemBrushes.Window, rect);
        }

        public void DrawBands(Graphics g, TileViewItemCollection bands)
        {
            for (int i = 0; i < bands.Count; i++)
                DrawBand(bands[i], g);
        }

        private void DrawBand(TileViewItem item, Graphics g)
        {
            Point mouse = view.PointToClient(Control.MousePosition);

            Rectangle bandRect = item.Bounds;
            // Item.Bounds is in content coordinates, and subtracting the scroll value gives client
            // coordinates. For example, Y 200 with a scroll of 150 draws at 50, which matches the
            // client-space mouse point used for hover.
            bandRect.Y -= view.VScrollbar.Value;
            DrawBandBackground(bandRect, bandRect.Contains(mouse), item.Enabled, g);

            Rectangle iconRect = new Rectangle(bandRect.X, bandRect.Y,
                Icons.LargeImages.ImageSize.Width, bandRect.Height);

            DrawIconCentered(item.IconKey, iconRect, item.Enabled, g);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            format.Trimming = StringTrimming.EllipsisCharacter;

            // The text area starts 2 pixels to the right of the icon column, which is as wide as
            // one large image.
            bandRect.X += iconRect.Width + 2;
            bandRect.Width -= iconRect.Width + 2;

            SizeF bandRectSize = (SizeF)bandRect.Size;
            // The description is measured in the height left after the title, and the two are
            // centred vertically as one block. With a band height of 60, a title of 14 and a
            // description of 16, the offset is 15, so the title starts at Y+15 and the description
            // at Y+29.
            SizeF titleSize = g.MeasureString(item.Title.Text, TitleFont, bandRectSize, format);
            bandRectSize.Height -= titleSize.Height;
            SizeF descriptionSize = g.MeasureString(item.Description, TitleFont, bandRectSize, format);
            RectangleF titleRect = new RectangleF(bandRect.X,
                bandRect.Y + (bandRect.Height - titleSize.Height - descriptionSize.Height) / 2,
                titleSize.Width, titleSize.Height);
            RectangleF descriptionRect = new RectangleF(bandRect.X,
                bandRect.Y + titleSize.Height + (bandRect.Height - titleSize.Height - descriptionSize.Height) / 2,
                descriptionSize.Width, descriptionSize.Height);

            // Stored in client coordinates for this paint and used just below to decide whether
            // the title is underlined.
            item.Title.Bounds = titleRect;

            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Near;
            textFormat.Trimming = StringTrimming.EllipsisCharacter;
            textFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

            Brush textBrush = SystemBrushes.ControlText;
            if (!item.Enabled)
                textBrush = SystemBrushes.ControlText;
            g.DrawString(item.Title.Text,
                item.Title.Bounds.Contains(mouse) && item.Enabled ? UnderlineFont : TitleFont,
                textBrush, titleRect, textFormat);
            if (!string.IsNullOrEmpty(item.Description))
                g.DrawString(item.Description, DescriptionFont, textBrush, descriptionRect, textFormat);
        }

        /// <summary>
        /// Blends each RGB channel linearly: 0 gives color1 and 1 gives color2. Alpha is dropped,
        /// so the result is opaque. Red going from 255 to 0 at 0.2 gives 255 - 255*0.2 = 204. A
        /// percentage outside 0..1 can push a channel outside 0..255, which makes Convert.ToByte
        /// throw OverflowException.
        /// </summary>
        public static Color InterpolateColors(Color color1, Color color2, float percentage)
        {
            int R1 = color1.R;
            int G1 = color1.G;
            int B1 = color1.B;

            int R2 = color2.R;
            int G2 = color2.G;
            int B2 = color2.B;

            byte Red = Convert.ToByte(R1 + (R2 - R1) * percentage);
            byte Green = Convert.ToByte(G1 + (G2 - G1) * percentage);
            byte Blue = Convert.ToByte(B1 + (B2 - B1) * percentage);

            return Color.FromArgb(Red, Green, Blue);
        }
        void DrawIconCentered(string iconKey, Rectangle rect, bool enabled, Graphics g)
        {
            int iconX = Icons.LargeImages.ImageSize.Width;
            int iconY = Icons.LargeImages.ImageSize.Height;
            // Centres the icon in rect; for example, a 32-pixel icon in a 60-pixel-high band sits
            // 14 pixels down. An unknown key (a negative index) draws nothing, and disabled items
            // get ControlPaint's greyed rendering.
            int x = rect.X + (rect.Width - iconX) / 2;
            int y = rect.Y + (rect.Height - iconY) / 2;
            int iconIndex = Icons.GetImageIndex(iconKey);
            if (iconIndex >= 0)
            {
                if (enabled)
                    Icons.LargeImages.Draw(g, x, y, iconIndex);
                else
                    using (Image disabledImage = Icons.LargeImages.Images[iconIndex])
                        ControlPaint.DrawImageDisabled(g, disabledImage, x, y, Color.Transparent);
            }
        }

        void DrawBandBackground(Rectangle rect, bool hover, bool enabled, Graphics g)
        {
            // Only the hovered band gets a background, while other bands keep the fill from
            // DrawViewBackground. The vertical gradient runs from the window colour blended 20%
            // toward the gradient caption colour to 60% toward the caption colour, using inactive
            // colours for disabled items.
            if (hover)
            {
                Color shadowStart = SystemColors.Window;
                Color shadowEnd = SystemColors.Window;
                float startPercentage = 0.2f;
                float endPercentage = 0.6f;
                shadowStart = TileViewRenderer.InterpolateColors(
                    shadowStart, enabled ? SystemColors.GradientActiveCaption : SystemColors.GradientInactiveCaption, startPercentage);
                shadowEnd = TileViewRenderer.InterpolateColors(
                    shadowEnd, enabled ? SystemColors.ActiveCaption : SystemColors.GradientInactiveCaption, endPercentage);
                using (LinearGradientBrush b = new LinearGradientBrush(rect, shadowStart, shadowEnd, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(b, rect);
                }
                g.DrawRectangle(SystemPens.ActiveBorder, rect);
            }
        }
    }
}
