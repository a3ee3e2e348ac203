/*
 * Shows a fixed-size about dialog. When Resources is available, it fills the header image, the
 * divider image and the version label from it. The OK button is both AcceptButton and
 * CancelButton, so Enter and Escape both close the dialog with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using JALLELIX.Windows.Forms;

namespace JALLELIX.Evnotia.WinControls
{
	public class AboutDialog : FormBase
	{
        private IContainer components;
		private PictureBox aboutPicture;
		private PictureBox linePicture;
        private Label lbl_Copyright;
        private Label lbl_Version;
        private Label lbl_Warning;
        private Button btn_Ok;

		public AboutDialog()
		{
			this.InitializeComponent();

			// If Resources is null, the pictures stay empty and the version label keeps the state
			// InitializeComponent left it in.
			if (Resources != null)
			{
				this.aboutPicture.Image = (Image) Resources.GetObject("about");
				this.linePicture.Image = (Image) Resources.GetObject("line");

				AssemblyName an = Assembly.GetExecutingAssembly().GetName();

				this.lbl_Version.Text = String.Format(Resources.GetString("Label_Version"), an.Version);
			}
		}
		
		/// <summary>
        /// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.aboutPicture = new System.Windows.Forms.PictureBox();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.lbl_Copyright = new System.Windows.Forms.Label();
            this.lbl_Version = new System.Windows.Forms.Label();
            this.lbl_Warning = new System.Windows.Forms.Label();
            this.linePicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // aboutPicture
            // 
            this.aboutPicture.Location = new System.Drawing.Point(0, -1);
            this.aboutPicture.Name = "aboutPicture";
            this.aboutPicture.Size = new System.Drawing.Size(438, 81);
            this.aboutPicture.TabIndex = 0;
            this.aboutPicture.TabStop = false;
            // 
            // btn_Ok
            // 
            this.commands.SetCommand(this.btn_Ok, null);
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Ok.Location = new System.Drawing.Point(351, 276);
            this.btn_Ok.Name = "btn_Ok";
            this.localization.SetResourceKey(this.btn_Ok, "Button_OK");
            this.btn_Ok.Size = new System.Drawing.Size(75, 23);
            this.btn_Ok.TabIndex = 1;
            this.btn_Ok.Text = "OK";
            this.btn_Ok.UseVisualStyleBackColor = true;
            // 
            // lbl_Copyright
            // 
            this.lbl_Copyright.Location = new System.Drawing.Point(12, 103);
            this.lbl_Copyright.Name = "lbl_Copyright";
            this.localization.SetResourceKey(this.lbl_Copyright, "Label_Copyright");
            this.lbl_Copyright.Size = new System.Drawing.Size(414, 21);
            this.lbl_Copyright.TabIndex = 2;
            // 
            // lbl_Version
            // 
            this.lbl_Version.Location = new System.Drawing.Point(12, 133);
            this.lbl_Version.Name = "lbl_Version";
            this.localization.SetResourceKey(this.lbl_Version, "Label_Version");
            this.lbl_Version.Size = new System.Drawing.Size(414, 23);
            this.lbl_Version.TabIndex = 3;
            // 
            // lbl_Warning
            // 
            this.lbl_Warning.Location = new System.Drawing.Point(12, 168);
            this.lbl_Warning.Name = "lbl_Warning";
            this.localization.SetResourceKey(this.lbl_Warning, "Label_Warning");
            this.lbl_Warning.Size = new System.Drawing.Size(414, 94);
            this.lbl_Warning.TabIndex = 4;
            // 
            // linePicture
            // 
            this.linePicture.Location = new System.Drawing.Point(0, 80);
            this.linePicture.Name = "linePicture";
            this.linePicture.Size = new System.Drawing.Size(438, 2);
            this.linePicture.TabIndex = 5;
            this.linePicture.TabStop = false;
            // 
            // AboutDialog
            // 
            this.AcceptButton = this.btn_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Ok;
            this.ClientSize = new System.Drawing.Size(438, 311);
            this.Controls.Add(this.linePicture);
            this.Controls.Add(this.lbl_Warning);
            this.Controls.Add(this.lbl_Version);
            this.Controls.Add(this.lbl_Copyright);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.aboutPicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.localization.SetResourceKey(this, "DialogCaption_About");
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About Evnotia";
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linePicture)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
    }
}
