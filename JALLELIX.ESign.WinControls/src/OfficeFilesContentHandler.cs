/*
 * Shows an Office document inside a WebBrowser that fills the control. It does this by writing the
 * supplied bytes to a temporary file and navigating to that file. The public LoadFile replaces the
 * previous temp file and navigates at once if the window handle exists; otherwise OnLoad navigates
 * later. The private LoadFile creates the browser lazily, CloseFile disposes it, and Dispose
 * deletes the temp file, so filePath and browser form the state shared across these calls.
 */
using System;
using System.IO;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// Provides file content display for Microsoft Office files.
    /// </summary>
    public class OfficeFilesContentHandler : UserControlBase, IFileContentHandler
    {
        private string filePath;
        private System.Windows.Forms.WebBrowser browser;
        private System.ComponentModel.IContainer components;

        public OfficeFilesContentHandler()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the relative path (from help.xml) to html help resource for associated file type.
        /// </summary>
        public override string HelpPage
        {
            get { return "HowToMakeAdvancedSignature.html"; }
        }

        public void LoadFile(string filename, byte[] fileBuffer)
        {
            // Removes the previous temp file first, moving the browser off it, so the old copy is
            // not left beside the new one.
            this.DeleteFile(false);

            // Keeps the source extension so the browser can choose a viewer by file type; e.g. a
            // temp name ending in .tmp, with filename "report.docx", becomes one ending in .docx.
            this.filePath = Path.ChangeExtension(Path.GetTempFileName(), Path.GetExtension(filename));

            try
            {
                File.WriteAllBytes(this.filePath, fileBuffer);

                // Before the handle exists the file is only written; OnLoad navigates to it later.
                if (this.IsHandleCreated)
                {
                    this.LoadFile();
                }
            }
            catch { }
        }

        /// <summary>
        /// Drops the browser but keeps filePath and the temp file; a later private LoadFile call
        /// builds a new browser and can show the same file again.
        /// </summary>
        public void CloseFile()
        {
            if (this.browser != null)
            {
                this.browser.Dispose();
                this.browser = null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.LoadFile();
        }

        protected override void Dispose(bool disposing)
        {
            // Passes true so no navigation is attempted on the browser while the control is torn
            // down.
            this.DeleteFile(true);

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void LoadFile()
        {
            if (this.browser == null)
            {
                this.SuspendLayout();
                this.browser = new System.Windows.Forms.WebBrowser();
                this.browser.AllowWebBrowserDrop = false;
                this.browser.Dock = System.Windows.Forms.DockStyle.Fill;

                this.Controls.Add(this.browser);

                this.ResumeLayout();
            }

            // Skips navigation when nothing was loaded yet or the write failed, leaving the
            // browser empty.
            if (!string.IsNullOrEmpty(this.filePath) && File.Exists(this.filePath))
            {
                this.browser.Navigate(this.filePath);
            }
        }

        private void DeleteFile(bool disposing)
        {
            if (!string.IsNullOrEmpty(this.filePath) && File.Exists(this.filePath))
            {
                if (!disposing && this.browser != null)
                {
                    this.browser.Navigate("about:blank");
                }

                try
                {
                    File.Delete(this.filePath);
                }
                catch { }
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // OfficeFilesContentHandler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "OfficeFilesContentHandler";
            this.Size = new System.Drawing.Size(431, 316);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
