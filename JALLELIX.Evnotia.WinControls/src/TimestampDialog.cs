/*
 * Fixed-size dialog holding one TimestampViewer docked to fill the form. The read-only Viewer
 * property exposes it, so callers work with the viewer directly; the dialog adds no logic of its
 * own.
 */
using JALLELIX.Windows.Forms;
namespace JALLELIX.Evnotia.WinControls
{
    /// <summary>
    /// Summary description for TimestampDialog.
    /// </summary>
    public class TimestampDialog : FormBase
    {
        private TimestampViewer viewer;

        public TimestampDialog()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// No setter: the instance is created once in InitializeComponent and stays for the life of
        /// the form.
        /// </summary>
        public TimestampViewer Viewer
        {
            get { return viewer; }
        }
        #region Destructors

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Visual Stuff

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.viewer = new JALLELIX.Evnotia.WinControls.TimestampViewer();
            this.localization.BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // viewer
            // 
            this.viewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewer.Location = new System.Drawing.Point(0, 0);
            this.viewer.Name = "viewer";
            this.viewer.Size = new System.Drawing.Size(452, 448);
            this.viewer.TabIndex = 0;
            // 
            // TimestampDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(452, 448);
            this.Controls.Add(this.viewer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconResourceKey = "evnotia";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TimestampDialog";
            this.localization.SetResourceKey(this, null);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Evnotia";
            this.localization.EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
