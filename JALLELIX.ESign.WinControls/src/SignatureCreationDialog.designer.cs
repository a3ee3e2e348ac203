using System.ComponentModel;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
  public partial class SignatureCreationDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.signatureCreation = new JALLELIX.ESign.WinControls.SignatureCreation();
      ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
      this.SuspendLayout();
      // 
      // signatureCreation
      // 
      this.signatureCreation.Dock = System.Windows.Forms.DockStyle.Fill;
      this.signatureCreation.Location = new System.Drawing.Point(0, 0);
      this.signatureCreation.Name = "signatureCreation";
      this.signatureCreation.Size = new System.Drawing.Size(538, 349);
      this.signatureCreation.TabIndex = 0;
      // 
      // SignatureCreationDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(538, 349);
      this.Controls.Add(this.signatureCreation);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "SignatureCreationDialog";
      this.localization.SetResourceKey(this, "Caption_SignFile");
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Sign File";
      ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
      this.ResumeLayout(false);

    }
    private SignatureCreation signatureCreation;

    #endregion
  }
}
