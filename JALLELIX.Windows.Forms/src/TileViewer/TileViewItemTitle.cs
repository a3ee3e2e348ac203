namespace JALLELIX.Windows.Forms.TileViewer
{
    /// <summary>
    /// The title line of a tile. The view copies the item's Text into it; the renderer sets
    /// Bounds on every paint.
    /// </summary>
    public class TileViewItemTitle
    {
        public string Text { get; set; }
        public System.Drawing.RectangleF Bounds { get; set; }
    }
}
