namespace JALLELIX.ESign.WinControls {
    using JALLELIX.Windows.Forms;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class DownloadDialog {
        private IContainer components = null;
        private ProgressBar pgb_Progress;
        private Button btn_Cancel;
        private Label lbl_Title;
        private PictureBox pct_ProgressImage;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pgb_Progress = new System.Windows.Forms.ProgressBar();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.lbl_Title = new System.Windows.Forms.Label();
            this.pct_ProgressImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pct_ProgressImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pgb_Progress
            // 
            this.pgb_Progress.Location = new System.Drawing.Point(12, 100);
            this.pgb_Progress.Name = "pgb_Progress";
            this.pgb_Progress.Size = new System.Drawing.Size(270, 16);
            this.pgb_Progress.TabIndex = 0;
            // 
            // btn_Cancel
            // 
            this.commands.SetCommand(this.btn_Cancel, null);
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(288, 100);
            this.btn_Cancel.Name = "btn_Cancel";
            this.localization.SetResourceKey(this.btn_Cancel, "Button_Cancel");
            this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancel.TabIndex = 1;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // lbl_Title
            // 
            this.lbl_Title.Location = new System.Drawing.Point(12, 63);
            this.lbl_Title.Name = "lbl_Title";
            this.localization.SetResourceKey(this.lbl_Title, null);
            this.lbl_Title.Size = new System.Drawing.Size(272, 34);
            this.lbl_Title.TabIndex = 2;
            // 
            // pct_ProgressImage
            // 
            this.pct_ProgressImage.Location = new System.Drawing.Point(12, 0);
            this.pct_ProgressImage.Name = "pct_ProgressImage";
            this.pct_ProgressImage.Size = new System.Drawing.Size(272, 60);
            this.pct_ProgressImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pct_ProgressImage.TabIndex = 3;
            this.pct_ProgressImage.TabStop = false;
            // 
            // DownloadDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(375, 137);
            this.Controls.Add(this.lbl_Title);
            this.Controls.Add(this.pct_ProgressImage);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.pgb_Progress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadDialog";
            this.localization.SetResourceKey(this, null);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pct_ProgressImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
