using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// Settings page that lists the PKCS#11 libraries; the list's own commands add, delete, open
    /// and restore them, and UpdateSettings writes the list back to the ESign section.
    /// </summary>
    public class PKCS11Settings : UserControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbl_Libraries;
        private PKCS11LibraryList libraryList;

        public PKCS11Settings()
        {
            InitializeComponent();
        }

        public override string HelpPage
        {
            get { return "HowToDoPKCS11Settings.html"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Without resources (the designer) nothing is loaded, so nothing counts as changed.
            if (Resources != null)
            {
                libraryList.Load();
            }
        }

        public bool HasChanged
        {
            get { return libraryList.HasChanged; }
        }

        /// <summary>
        /// Every library in the list was checked when it was added.
        /// </summary>
        public bool ValidateSettings()
        {
            return true;
        }

        public void UpdateSettings()
        {
            libraryList.Save();
        }

        /// <summary>
        /// The store is created with the libraries when the application starts, so any change
        /// needs a restart.
        /// </summary>
        public bool NeedsRestart
        {
            get { return HasChanged; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lbl_Libraries = new System.Windows.Forms.Label();
            this.libraryList = new JALLELIX.ESign.WinControls.PKCS11LibraryList();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_Libraries
            // 
            this.lbl_Libraries.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbl_Libraries.Location = new System.Drawing.Point(8, 8);
            this.lbl_Libraries.Name = "lbl_Libraries";
            this.localization.SetResourceKey(this.lbl_Libraries, "Label_PKCS11Libraries");
            this.lbl_Libraries.Size = new System.Drawing.Size(412, 23);
            this.lbl_Libraries.TabIndex = 0;
            this.lbl_Libraries.Text = "PKCS#11 libraries:";
            // 
            // libraryList
            // 
            this.libraryList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.libraryList.Location = new System.Drawing.Point(8, 31);
            this.libraryList.Name = "libraryList";
            this.libraryList.Size = new System.Drawing.Size(412, 276);
            this.libraryList.TabIndex = 1;
            // 
            // PKCS11Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.libraryList);
            this.Controls.Add(this.lbl_Libraries);
            this.Name = "PKCS11Settings";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(428, 315);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
