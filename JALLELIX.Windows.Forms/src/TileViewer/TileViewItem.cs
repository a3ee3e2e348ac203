/*
 * Holds one tile's state: an enabled flag, icon key, text and description, plus a title and bounds
 * that the renderer reads and fills in. Clicks arrive through the internal RaiseClick, which calls
 * the overridable OnClick. A new item starts disabled because the field defaults to false.
 */
namespace JALLELIX.Windows.Forms.TileViewer
{
    public class TileViewItem
    {
        bool enabled;
        string iconKey;
        string text;
        string description;
        public TileViewItem()
        {
            Title = new TileViewItemTitle();
        }
        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        public virtual string IconKey
        {
            get { return iconKey; }
            set { iconKey = value; }
        }
        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }
        public virtual string Description
        {
            get { return description; }
            set { description = value; }
        }
        internal void RaiseClick()
        {
            OnClick();
        }
        protected virtual void OnClick()
        {

        }
        /// <summary>
        /// The renderer draws Title.Text, not Text, and stores the title's drawn rectangle here on
        /// every paint.
        /// </summary>
        internal TileViewItemTitle Title { get; private set; }
        internal System.Drawing.Rectangle Bounds { get; set; }
    }
}
