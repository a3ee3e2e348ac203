/*
 * Shows a heading over a licence list that fills the control, and fills the list when the control
 * loads if Resources is set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// Settings page that lists the installed licences; its list deletes them.
    /// </summary>
    public class LicenseInformation : UserControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbl_Licenses;
        private LicenseList licenseList;

        public LicenseInformation()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Resources != null)
            {
                licenseList.Load();
            }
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

        /// <summary>
        /// The list is added before the label, so the label docks to the top first and the Fill
        /// list takes the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl_Licenses = new System.Windows.Forms.Label();
            this.licenseList = new JALLELIX.ESign.WinControls.LicenseList();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_Licenses
            // 
            this.lbl_Licenses.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbl_Licenses.Location = new System.Drawing.Point(8, 8);
            this.lbl_Licenses.Name = "lbl_Licenses";
            this.localization.SetResourceKey(this.lbl_Licenses, "Label_Licenses");
            this.lbl_Licenses.Size = new System.Drawing.Size(412, 23);
            this.lbl_Licenses.TabIndex = 0;
            this.lbl_Licenses.Text = "Installed licenses:";
            // 
            // licenseList
            // 
            this.licenseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licenseList.Location = new System.Drawing.Point(8, 31);
            this.licenseList.Name = "licenseList";
            this.licenseList.Size = new System.Drawing.Size(412, 276);
            this.licenseList.TabIndex = 1;
            // 
            // LicenseInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.licenseList);
            this.Controls.Add(this.lbl_Licenses);
            this.Name = "LicenseInformation";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(428, 315);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
