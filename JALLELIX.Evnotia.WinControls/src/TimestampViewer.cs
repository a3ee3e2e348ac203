/*
 * Displays a timestamp token file and checks it against a separate content file, in two stages.
 * Verify parses the file as CMS signed data, wraps it in a TimeStampToken, and shows the
 * generation time. It records in isValid whether the token validates, then starts hashing the
 * content file with the token's digest algorithm. VerifyHash stores the computed hash, compares it
 * with the token's digest, and combines that comparison with isValid to choose the result icon and
 * message. The details link opens a dialog showing whichever of the two hashes is available at
 * that moment.
 */
using System.IO;
using Org.BouncyCastle.Asn1.Cms;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.Tsp;
using JALLELIX.Security.Cryptography;
using System.Windows.Forms;
namespace JALLELIX.Evnotia.WinControls
{
    /// <summary>
    /// Shows one timestamp token file: the token's time, whether its signature validates, and
    /// whether its digest matches the content file's hash.
    /// </summary>
    public class TimestampViewer : CryptedFileViewer
    {
        #region Fields

        /// <summary>
        /// Kept for the hash comparison and for the details dialog.
        /// </summary>
        TimeStampToken timestampToken;

        /// <summary>
        /// Result of the token's signature check, set in Verify before hashing starts.
        /// </summary>
        bool isValid;

        /// <summary>
        /// This stays null until VerifyHash runs. The details dialog relies on that to leave out
        /// the file hash.
        /// </summary>
        byte[] fileHash;

        #endregion

        #region Constructors

        public TimestampViewer()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The token is validated before the content is hashed, so VerifyHash can combine both
        /// outcomes.
        /// </summary>
        public override void Verify(string contentFilename, string cryptedFilename)
        {
            base.Verify(contentFilename, cryptedFilename);
            byte[] cryptedFileBuffer = System.IO.File.ReadAllBytes(cryptedFilename);
            CMSSignedData signedData = new CMSSignedData();
            signedData.Load(ContentInfo.GetInstance(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(cryptedFileBuffer)));

            // The token's TimeStampInfo supplies the generation time, the digest algorithm and the
            // digest used throughout the checks that follow.
            timestampToken = new TimeStampToken(signedData );
            lbl_Time.Text = timestampToken.TimeStampInfo.GenTime.ToLocalTime().ToString(DateFormat, JALLELIX.Windows.Forms.UserControlBase.Resources.CurrentCulture);

            // Any exception from validation counts as an invalid signature; the cause is not
            // reported.
            try
            {
                // The token is checked with the plain CMS form, the same form SignatureViewer uses
                // for a signature without timestamps.
                timestampToken.Validate(CreateOptions(SignatureForm.CMS));
                ptb_Signature.Image = GetImage("valid");
                isValid = true;
            }
            catch
            {
                ptb_Signature.Image = GetImage("invalid");
                isValid = false;
            }
            // The hash uses the algorithm named in the token, so the digests can be compared byte
            // for byte.
            CalculateHashTimeStamp(contentFilename, Service.GetAlgorithm(timestampToken.TimeStampInfo.DigestAlgorithm));
        }

        /// <summary>
        /// The signature outcome comes from isValid, set in Verify. This method adds only the
        /// digest comparison.
        /// </summary>
        protected override void VerifyHash(string fileName, byte[] fileHash)
        {
            // Stored so the details dialog can show the file hash beside the token's digest.
            this.fileHash = fileHash;
            base.VerifyHash(fileName, fileHash);
            // A digest mismatch means the content differs from what was timestamped, whatever the
            // signature result; on a match the signature result decides the message.
            if (Service.CompareBuffers(fileHash, timestampToken.TimeStampInfo.Digest))
            {
                // A matching digest with a failed token signature is reported as an invalid
                // signature, not as a content mismatch.
                if (isValid)
                {
                    ptb_Result.Image = GetImage("valid");
                    FormatResultMessage(validColor,
                        "Message_ValidTimestamp",
                        null,
                        new object[] { ShortFilename(fileName) });
                }
                else
                {
                    ptb_Result.Image = GetImage("invalid");
                    FormatResultMessage(invalidColor, "Message_InvalidSignature", null, null);
                }
            }
            else
            {
                ptb_Result.Image = GetImage("invalid");
                FormatResultMessage(invalidColor,
                    "Message_InvalidTimestamp",
                    "Format_Click",
                    new object[] { ShortFilename(fileName) });
            }
        }

        /// <summary>
        /// Only the result icon switches to warning. ptb_Signature keeps whatever icon it already
        /// shows.
        /// </summary>
        protected override void FindFile()
        {
            ptb_Result.Image = GetImage("warning");
            FormatResultMessage(warningColor,
                "Message_WarningTimestamp",
                "Format_Click",
                null);
        }

        /// <summary>
        /// Reads only fields and changes no state, so the dialog can be opened any number of times.
        /// </summary>
        private void cmd_Details_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            using (TimestampDetailsDialog dialog = new TimestampDetailsDialog())
            {
                // Each hash is passed only when present, so the dialog can open before
                // verification has finished.
                if (timestampToken != null && timestampToken.TimeStampInfo != null && timestampToken.TimeStampInfo.Digest != null)
                {
                    dialog.TimestampHash = timestampToken.TimeStampInfo.Digest;
                }

                if (fileHash != null)
                {
                    dialog.FileHash = fileHash;
                }

                // The dialog is modal and owned by this control. The using block disposes it once
                // it closes.
                dialog.ShowDialog(this);
            }
        }
        #endregion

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

        /// <summary>
        /// Designer layout code. ptb_Result and lbl_Message belong to the base viewer and are only
        /// moved here. The repeated SetChildIndex calls with 0 leave ptb_Result as the front-most
        /// control.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lbl_Time = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ptb_Signature = new System.Windows.Forms.PictureBox();
            this.cmd_Details = new System.Windows.Forms.LinkLabel();
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_Result ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.commands ) ).BeginInit();
            this.localization.BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_Signature ) ).BeginInit();
            this.SuspendLayout();
            // 
            // ptb_Result
            // 
            this.ptb_Result.Location = new System.Drawing.Point( 28, 339 );
            // 
            // lbl_Message
            // 
            this.lbl_Message.Location = new System.Drawing.Point( 82, 326 );
            this.localization.SetResourceKey( this.lbl_Message, null );
            // 
            // label1
            // 
            this.label1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.label1.Font = new System.Drawing.Font( "Arial", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.label1.Location = new System.Drawing.Point( 182, 153 );
            this.label1.Name = "label1";
            this.localization.SetResourceKey( this.label1, "Label_Timestamp" );
            this.label1.Size = new System.Drawing.Size( 235, 46 );
            this.label1.TabIndex = 2;
            this.label1.Text = "Time Stamp";
            // 
            // lbl_Time
            // 
            this.lbl_Time.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lbl_Time.Font = new System.Drawing.Font( "Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.lbl_Time.Location = new System.Drawing.Point( 186, 199 );
            this.lbl_Time.Name = "lbl_Time";
            this.localization.SetResourceKey( this.lbl_Time, null );
            this.lbl_Time.Size = new System.Drawing.Size( 231, 23 );
            this.lbl_Time.TabIndex = 3;
            this.lbl_Time.Text = "<Time>";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font( "Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.label2.Location = new System.Drawing.Point( 219, 272 );
            this.label2.Name = "label2";
            this.localization.SetResourceKey( this.label2, "Label_Signature" );
            this.label2.Size = new System.Drawing.Size( 100, 23 );
            this.label2.TabIndex = 4;
            this.label2.Text = "Signature";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ptb_Signature
            // 
            this.ptb_Signature.Location = new System.Drawing.Point( 189, 271 );
            this.ptb_Signature.Name = "ptb_Signature";
            this.ptb_Signature.Size = new System.Drawing.Size( 24, 24 );
            this.ptb_Signature.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ptb_Signature.TabIndex = 6;
            this.ptb_Signature.TabStop = false;
            // 
            // cmd_Details
            // 
            this.cmd_Details.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.cmd_Details.AutoSize = true;
            this.cmd_Details.Location = new System.Drawing.Point( 29, 404 );
            this.localization.SetResourceKey( this.cmd_Details, "Label_Details" );
            this.cmd_Details.Name = "cmd_Details";
            this.cmd_Details.Size = new System.Drawing.Size( 51, 13 );
            this.cmd_Details.TabIndex = 17;
            this.cmd_Details.TabStop = true;
            this.cmd_Details.Text = "<Details>";
            this.cmd_Details.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.cmd_Details_LinkClicked );
            // 
            // TimestampViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.ptb_Signature );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.cmd_Details );
            this.Controls.Add( this.lbl_Time );
            this.Controls.Add( this.label1 );
            this.Name = "TimestampViewer";
            this.Size = new System.Drawing.Size( 420, 446 );
            this.Controls.SetChildIndex( this.label1, 0 );
            this.Controls.SetChildIndex( this.lbl_Time, 0 );
            this.Controls.SetChildIndex( this.cmd_Details, 0 );
            this.Controls.SetChildIndex( this.label2, 0 );
            this.Controls.SetChildIndex( this.ptb_Signature, 0 );
            this.Controls.SetChildIndex( this.lbl_Message, 0 );
            this.Controls.SetChildIndex( this.ptb_Result, 0 );
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_Result ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.commands ) ).EndInit();
            this.localization.EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_Signature ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        /// <summary>
        /// Verify sets lbl_Time and ptb_Signature at runtime. label1 and label2 are fixed captions
        /// supplied through their resource keys.
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbl_Time;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox ptb_Signature;
        private System.Windows.Forms.LinkLabel cmd_Details;

        #endregion
    }
}
