using System;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
namespace JALLELIX.Evnotia.WinControls
{
    /// <summary>
    /// Lists the signature and timestamp files of the cache folder, with the list's open, save
    /// as, delete and refresh commands on a command bar.
    /// </summary>
    public class HistoryDialog : FormBase
    {
        private CommandBar commandBar;
        private FileListView fileList;

        public HistoryDialog()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Read-only; the dialog creates and owns the list. Set its FolderPath before showing.
        /// </summary>
        public FileListView FileList
        {
            get { return fileList; }
        }

        /// <summary>
        /// The list has command bar items only when a resource service is present; it reads the
        /// folder itself once its handle is created.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Resources != null)
            {
                CommandBarItem.PopulateToolStrip(commandBar, false, fileList.CommandBarItems);
            }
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
            this.commandBar = new JALLELIX.Windows.Forms.Commands.CommandBar();
            this.fileList = new JALLELIX.Evnotia.WinControls.FileListView();
            this.localization.BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // commandBar
            // 
            this.commandBar.Location = new System.Drawing.Point(0, 0);
            this.commandBar.Name = "commandBar";
            this.commandBar.Size = new System.Drawing.Size(600, 25);
            this.commandBar.TabIndex = 1;
            // 
            // fileList
            // 
            this.fileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileList.Location = new System.Drawing.Point(0, 25);
            this.fileList.Name = "fileList";
            this.fileList.Size = new System.Drawing.Size(600, 375);
            this.fileList.TabIndex = 0;
            // 
            // HistoryDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.fileList);
            this.Controls.Add(this.commandBar);
            this.IconResourceKey = "evnotia";
            this.MinimizeBox = false;
            this.Name = "HistoryDialog";
            this.localization.SetResourceKey(this, "DialogCaption_History");
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Evnotia";
            this.localization.EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
