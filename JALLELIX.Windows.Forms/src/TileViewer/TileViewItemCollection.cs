/*
 * Stores tiles in insertion order and keeps the TileView passed at construction as its read-only
 * Parent.
 */
using System.Collections.ObjectModel;

namespace JALLELIX.Windows.Forms.TileViewer
{
    public class TileViewItemCollection : Collection<TileViewItem>
    {
        public TileViewItemCollection(TileView parent)
        {
            Parent = parent;
        }
        public TileView Parent { get; private set; }
    }
}
