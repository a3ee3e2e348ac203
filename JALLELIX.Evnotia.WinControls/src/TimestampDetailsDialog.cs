/*
 * A read-only dialog that shows two byte arrays side by side as hexadecimal text. Setting
 * TimestampHash or FileHash stores the array and at once writes its ToHex form into the matching
 * multiline box. Only OK is visible, because Cancel sits at the same spot and is hidden.
 */
using System;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
namespace JALLELIX.Evnotia.WinControls
{
    /// <summary>
    /// Shows the digest held in a timestamp beside the hash of the file, both in hexadecimal, so
    /// the user can compare them.
    /// </summary>
    public class TimestampDetailsDialog : DialogBase
    {
        private Label lbl_TimestampHash;
        private TextBox txt_TimestampHash;
        private Label lbl_FileHash;
        private TextBox txt_FileHash;
        /// <summary>
        /// The field keeps the reference it is given without copying it, so the getter returns the
        /// same array the caller set.
        /// </summary>
        private byte[] timestampHash;
        private byte[] fileHash;

        public TimestampDetailsDialog()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// The digest the timestamp holds; null leaves the box empty.
        /// </summary>
        public byte[] TimestampHash
        {
            get { return timestampHash; }
            set
            {
                timestampHash = value;
                txt_TimestampHash.Text = ToHex(value);
            }
        }

        /// <summary>
        /// The hash of the content file; null leaves the box empty.
        /// </summary>
        public byte[] FileHash
        {
            get { return fileHash; }
            set
            {
                fileHash = value;
                txt_FileHash.Text = ToHex(value);
            }
        }

        private static string ToHex(byte[] hash)
        {
            // BitConverter gives uppercase pairs joined by dashes, so {0x0A, 0xFF, 0x3C} becomes
            // "0A-FF-3C" and then "0A FF 3C". The spaces let the multiline box wrap between bytes.
            // Null and an empty array both give an empty string.
            return (hash != null) ? BitConverter.ToString(hash).Replace("-", " ") : string.Empty;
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
            this.lbl_TimestampHash = new System.Windows.Forms.Label();
            this.txt_TimestampHash = new System.Windows.Forms.TextBox();
            this.lbl_FileHash = new System.Windows.Forms.Label();
            this.txt_FileHash = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(357, 171);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            // 
            // ButtonCancel
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(357, 171);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            this.ButtonCancel.Visible = false;
            // 
            // lbl_TimestampHash
            // 
            this.lbl_TimestampHash.Location = new System.Drawing.Point(12, 9);
            this.lbl_TimestampHash.Name = "lbl_TimestampHash";
            this.localization.SetResourceKey(this.lbl_TimestampHash, "Label_TimestampHash");
            this.lbl_TimestampHash.Size = new System.Drawing.Size(420, 18);
            this.lbl_TimestampHash.TabIndex = 2;
            this.lbl_TimestampHash.Text = "Hash in the time stamp";
            // 
            // txt_TimestampHash
            // 
            this.txt_TimestampHash.Location = new System.Drawing.Point(12, 30);
            this.txt_TimestampHash.Multiline = true;
            this.txt_TimestampHash.Name = "txt_TimestampHash";
            this.txt_TimestampHash.ReadOnly = true;
            this.txt_TimestampHash.Size = new System.Drawing.Size(420, 50);
            this.txt_TimestampHash.TabIndex = 3;
            // 
            // lbl_FileHash
            // 
            this.lbl_FileHash.Location = new System.Drawing.Point(12, 89);
            this.lbl_FileHash.Name = "lbl_FileHash";
            this.localization.SetResourceKey(this.lbl_FileHash, "Label_FileHash");
            this.lbl_FileHash.Size = new System.Drawing.Size(420, 18);
            this.lbl_FileHash.TabIndex = 4;
            this.lbl_FileHash.Text = "Hash of the file";
            // 
            // txt_FileHash
            // 
            this.txt_FileHash.Location = new System.Drawing.Point(12, 110);
            this.txt_FileHash.Multiline = true;
            this.txt_FileHash.Name = "txt_FileHash";
            this.txt_FileHash.ReadOnly = true;
            this.txt_FileHash.Size = new System.Drawing.Size(420, 50);
            this.txt_FileHash.TabIndex = 5;
            // 
            // TimestampDetailsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 206);
            this.Controls.Add(this.txt_FileHash);
            this.Controls.Add(this.lbl_FileHash);
            this.Controls.Add(this.txt_TimestampHash);
            this.Controls.Add(this.lbl_TimestampHash);
            this.IconResourceKey = "evnotia";
            this.Name = "TimestampDetailsDialog";
            this.localization.SetResourceKey(this, "Label_Details");
            this.Text = "Details";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.lbl_TimestampHash, 0);
            this.Controls.SetChildIndex(this.txt_TimestampHash, 0);
            this.Controls.SetChildIndex(this.lbl_FileHash, 0);
            this.Controls.SetChildIndex(this.txt_FileHash, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
