namespace JALLELIX.ESign.WinControls
{
    partial class GeneralSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cmb_Language = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rootCertificates = new RootCertificateChainControl();
            this.chk_AutoUpdate = new System.Windows.Forms.CheckBox();
            this.chk_Base64Output = new System.Windows.Forms.CheckBox();
            this.chk_AssociateExt = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // cmb_Language
            // 
            this.cmb_Language.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmb_Language.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_Language.FormattingEnabled = true;
            this.cmb_Language.Location = new System.Drawing.Point(98, 17);
            this.cmb_Language.Name = "cmb_Language";
            this.cmb_Language.Size = new System.Drawing.Size(300, 21);
            this.cmb_Language.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(15, 15);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_Language");
            this.label1.Size = new System.Drawing.Size(77, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "Language";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chk_AutoUpdate
            // 
            this.chk_AutoUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.chk_AutoUpdate, null);
            this.chk_AutoUpdate.Location = new System.Drawing.Point(98, 44);
            this.chk_AutoUpdate.Name = "chk_AutoUpdate";
            this.localization.SetResourceKey(this.chk_AutoUpdate, "Label_AutoUpdate");
            this.chk_AutoUpdate.Size = new System.Drawing.Size(300, 24);
            this.chk_AutoUpdate.TabIndex = 3;
            this.chk_AutoUpdate.Text = "Run auto update when application starts";
            this.chk_AutoUpdate.UseVisualStyleBackColor = true;
            // 
            // chk_AssociateExt
            // 
            this.chk_AssociateExt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.chk_AssociateExt, null);
            this.chk_AssociateExt.Location = new System.Drawing.Point(98, 65);
            this.chk_AssociateExt.Name = "chk_AssociateExt";
            this.localization.SetResourceKey(this.chk_AssociateExt, "Label_AssociateExtension");
            this.chk_AssociateExt.Size = new System.Drawing.Size(300, 24);
            this.chk_AssociateExt.TabIndex = 4;
            this.chk_AssociateExt.Text = "Associate application with system file menu and extension";
            this.chk_AssociateExt.UseVisualStyleBackColor = true;
            // 
            // chk_Base64Output
            // 
            this.chk_Base64Output.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.chk_Base64Output, null);
            this.chk_Base64Output.Location = new System.Drawing.Point(98, 86);
            this.chk_Base64Output.Name = "chk_Base64Output";
            this.localization.SetResourceKey(this.chk_Base64Output, "Label_Base64Output");
            this.chk_Base64Output.Size = new System.Drawing.Size(300, 24);
            this.chk_Base64Output.TabIndex = 5;
            this.chk_Base64Output.Text = "Save as Base64 format";
            this.chk_Base64Output.UseVisualStyleBackColor = true;
            // 
            // rootCertificates
            // 
            this.rootCertificates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rootCertificates.HelpPage = "HowToInstallRootCertificates.html";
            this.rootCertificates.Location = new System.Drawing.Point(12, 116);
            this.rootCertificates.Name = "rootCertificates";
            this.rootCertificates.Size = new System.Drawing.Size(386, 219);
            this.rootCertificates.TabIndex = 6;
            // 
            // GeneralSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chk_AssociateExt);
            this.Controls.Add(this.chk_AutoUpdate);
            this.Controls.Add(this.chk_Base64Output);
            this.Controls.Add(this.rootCertificates);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_Language);
            this.Name = "GeneralSettings";
            this.Size = new System.Drawing.Size(418, 317);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox cmb_Language;
        private System.Windows.Forms.Label label1;
        private RootCertificateChainControl rootCertificates;
        private System.Windows.Forms.CheckBox chk_AutoUpdate;
        private System.Windows.Forms.CheckBox chk_Base64Output;
        private System.Windows.Forms.CheckBox chk_AssociateExt;
    }
}
