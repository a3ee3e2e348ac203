namespace JALLELIX.ESign.WinControls
{
    partial class TempFolderSettings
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
            this.txt_TempFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkLogMoniker = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // txt_TempFolder
            // 
            this.txt_TempFolder.Location = new System.Drawing.Point(141, 38);
            this.txt_TempFolder.Name = "txt_TempFolder";
            this.txt_TempFolder.Size = new System.Drawing.Size(206, 20);
            this.txt_TempFolder.TabIndex = 0;
            this.txt_TempFolder.TextChanged += new System.EventHandler(this.txt_TempFolder_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 41);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_TempFolderPath");
            this.label1.Size = new System.Drawing.Size(117, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Temporary Folder Path:";
            // 
            // chkLogMoniker
            // 
            this.chkLogMoniker.AutoSize = true;
            this.commands.SetCommand(this.chkLogMoniker, null);
            this.chkLogMoniker.Location = new System.Drawing.Point(21, 76);
            this.chkLogMoniker.Name = "chkLogMoniker";
            this.localization.SetResourceKey(this.chkLogMoniker, "Label_LogMoniker");
            this.chkLogMoniker.Size = new System.Drawing.Size(112, 17);
            this.chkLogMoniker.TabIndex = 2;
            this.chkLogMoniker.Text = "Log moniker steps";
            this.chkLogMoniker.UseVisualStyleBackColor = true;
            // 
            // TempFolderSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkLogMoniker);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_TempFolder);
            this.Name = "TempFolderSettings";
            this.Size = new System.Drawing.Size(373, 327);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txt_TempFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkLogMoniker;
    }
}
