/*
 * Tab control that owner-draws every tab header with a close glyph near its right edge. Clicking
 * the selected tab's glyph raises a cancellable close event and then removes that tab. OnDrawItem,
 * OnMouseMove and OnMouseLeave each repaint all headers through InternalDrawItem.
 * GetButtonRectangle is shared by drawing and OnMouseDown, so the drawn glyph and the clickable
 * area are the same rectangle. CloseEventArgs carries the tab index and the Cancel flag, and
 * TabPage pads its Text with trailing spaces.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace JALLELIX.Windows.Forms
{
    public class TabControl : System.Windows.Forms.TabControl
    {
        public delegate void OnHeaderCloseDelegate(object sender, CloseEventArgs e);
        /// <summary>
        /// Raised before removal; a handler that sets Cancel keeps the tab.
        /// </summary>
        public event OnHeaderCloseDelegate OnClose;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TabControl()
        {
            // InitializeComponent sets DrawMode to OwnerDrawFixed; without it the DrawItem path in
            // OnDrawItem is not raised and no close glyphs appear.
            InitializeComponent();

            // Style for flicker free drawing
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // Remove TabStop
            this.TabStop = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.TabStop = false;

            this.DrawMode = TabDrawMode.OwnerDrawFixed;
        }
        #endregion

        /// <summary>
        /// 15x15 square ending 5px inside the right edge, centred vertically. Example: X 100, Y 2,
        /// W 80, H 20 gives X 160, Y 2 + (20-15)/2 = 4, W 15, H 15.
        /// </summary>
        private Rectangle GetButtonRectangle(Rectangle rect)
        {
            Rectangle rctButton = rect;
            // Adjust size
            rctButton.X = rctButton.X + rctButton.Width - 20;
            rctButton.Width = 15;
            // Adjust placement
            rctButton.Y += ((rctButton.Height - 15) / 2);
            // Set height
            rctButton.Height = 15;

            return rctButton;
        }

        private void InternalDrawItem(Graphics g, RectangleF tabTextArea, string text, TabItemState state)
        {
            // Shifts and enlarges the area so the themed tab covers the header's edges. Example: X
            // 100, Y 2, W 80, H 20 becomes X 99, Y 0, W 84, H 22.
            tabTextArea.Offset(1, -1);
            tabTextArea.Inflate(2, 1);

            Rectangle rect = new Rectangle((int)tabTextArea.X, (int)tabTextArea.Y,
                (int)tabTextArea.Width, (int)tabTextArea.Height);

            // Background for tab
            g.FillRectangle(System.Drawing.SystemBrushes.Control, tabTextArea);

            // Ensure the theme is supported/enabled
            if (TabRenderer.IsSupported)
            {
                // The state picks the normal, selected or hot look; the close glyph below is
                // always drawn in its normal state.
                TabRenderer.DrawTabItem(g, rect, state);
            }
            else
            {
                // Set a border
                ControlPaint.DrawVisualStyleBorder(g, rect);
            }

            // Uses the same computation as OnMouseDown, so clicks land exactly on the drawn glyph.
            Rectangle rctClose = GetButtonRectangle(rect);

            // Render the close button
            ControlPaint.DrawCaptionButton(g, rctClose, CaptionButton.Close, ButtonState.Normal);

            // Now render the text
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;

            // Text starts at the left of the area and is centred vertically, in the default
            // control colour rather than this control's ForeColor.
            g.DrawString(text, this.Font, new SolidBrush(Control.DefaultForeColor), tabTextArea, format);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Repaints every header on each call, not only e.Index.
            for (int nIndex = 0; nIndex < this.TabCount; nIndex++)
            {
                RectangleF tabTextArea = (RectangleF)this.GetTabRect(nIndex);

                if (nIndex != this.SelectedIndex)
                {
                    InternalDrawItem(e.Graphics, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Normal);
                }
                else
                {
                    InternalDrawItem(e.Graphics, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Selected);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Repaints every header without the hot state, clearing the hover highlight left by
            // OnMouseMove.
            using (Graphics g = this.CreateGraphics())
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                for (int nIndex = 0; nIndex < this.TabCount; nIndex++)
                {
                    RectangleF tabTextArea = (RectangleF)this.GetTabRect(nIndex);

                    if (nIndex != this.SelectedIndex)
                    {
                        InternalDrawItem(g, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Normal);
                    }
                    else
                    {
                        InternalDrawItem(g, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Selected);
                    }
                }
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Skipped in the designer, where drawing follows OnDrawItem only.
            if (!this.DesignMode)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    for (int nIndex = 0; nIndex < this.TabCount; nIndex++)
                    {
                        RectangleF tabTextArea = (RectangleF)this.GetTabRect(nIndex);

                        Point mousePosition = new Point(e.X, e.Y);

                        // Hot wins over selected, so the selected tab also lights up while the
                        // pointer is over it.
                        if (tabTextArea.Contains(mousePosition))
                        {
                            InternalDrawItem(g, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Hot);
                        }
                        else if (nIndex != this.SelectedIndex)
                        {
                            InternalDrawItem(g, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Normal);
                        }
                        else
                        {
                            InternalDrawItem(g, tabTextArea, this.TabPages[nIndex].Text, TabItemState.Selected);
                        }
                    }
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the selected tab's glyph is hit-tested; a click on another tab's glyph is left
            // to the base handler.
            if (!this.DesignMode && this.SelectedIndex >= 0)
            {
                // Look for close buttons
                Rectangle rctTab = this.GetTabRect(this.SelectedIndex);
                Rectangle rctCloseButton = GetButtonRectangle(rctTab);
                Point mousePoint = new Point(e.X, e.Y);

                if (rctCloseButton.Contains(mousePoint))
                {
                    // Captures the index before handlers run.
                    CloseEventArgs args = new CloseEventArgs(this.SelectedIndex);

                    if (OnClose != null)
                    {
                        OnClose(this, args);
                    }

                    if (!args.Cancel)
                    {
                        // Removes the selected page.
                        this.TabPages.RemoveAt(this.SelectedIndex);
                    }
                }
            }
            // Runs after any removal.
            base.OnMouseDown(e);
        }
    }

    public class CloseEventArgs : System.ComponentModel.CancelEventArgs
    {
        public CloseEventArgs(int nTabIndex)
        {
            this.nTabIndex = nTabIndex;
        }

        /// <summary>
        /// The -1 initializer is always overwritten, because the only constructor assigns the
        /// index.
        /// </summary>
        private int nTabIndex = -1;
        public int TabIndex
        {
            get { return nTabIndex; }
            set { nTabIndex = value; }
        }
    }

    public class TabPage : System.Windows.Forms.TabPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TabPage(System.ComponentModel.IContainer container)
        {
            // Registers the page with the given container before its own components are created.
            container.Add(this);
            InitializeComponent();
        }

        public TabPage()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>Hack to make sure the text is always rendered where its supposed to be.</summary>
        public override string Text
        {
            get
            {
                // Each read appends eight spaces, so a page set to "Data" reads back as "Data"
                // followed by eight spaces; the setter stores the value unpadded.
                return base.Text + "        ";
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
