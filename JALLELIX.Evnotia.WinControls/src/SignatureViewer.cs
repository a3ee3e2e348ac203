/*
 * Displays the first signer of a CMS signed file and checks that signature against a separate
 * content file, in two stages. The public Verify parses the signed file, keeps its raw bytes in
 * cryptedFileBuffer, fills the signer labels, and starts hashing the content file with the
 * signature's digest algorithm. VerifyHash receives the computed hash. It parses the kept bytes
 * again and attaches a HashSource when the content is detached. It then chooses the verification
 * form by whether a timestamp is present and turns the result of the protected Verify overload
 * into icons and a message. The CalculateHash and FindFile overrides only update icons and the
 * message shown while hashing runs or the content file is being located.
 */
using System;
using System.IO;
using JALLELIX.Security.Cryptography;
using Org.BouncyCastle.Asn1;
using System.Collections;
using Org.BouncyCastle.Asn1.Cms;
using JALLELIX.Security.Cryptography.Tsp;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509;
using System.Net;
using System.Windows.Forms;
namespace JALLELIX.Evnotia.WinControls
{
    /// <summary>
    /// Shows one CMS signed file: signer name, ID number and signing time from the first signature
    /// and first certificate, then checks the content file's hash against the signature.
    /// </summary>
    public class SignatureViewer : CryptedFileViewer
    {
        #region Fields

        /// <summary>
        /// Kept from Verify so VerifyHash can reload the signed data after the content hash is
        /// computed.
        /// </summary>
        byte[] cryptedFileBuffer;

        /// <summary>
        /// These are the X.500 attribute type identifiers for commonName and serialNumber, matched
        /// against the subject DN of the certificate.
        /// </summary>
        const string OID_NAME = "2.5.4.3";
        const string OID_IDNUMBER = "2.5.4.5";

        /// <summary>
        /// This is nullable so that a signature with neither a signing-time attribute nor a
        /// timestamp leaves the time label empty instead of showing a default date.
        /// </summary>
        DateTime? signingTime = null;

        /// <summary>
        /// Supplies a precomputed content digest to verification instead of a stream, for detached
        /// signatures whose content is not embedded.
        /// </summary>
        private class HashSource : IStreamSource
        {
            /// <summary>
            /// This holds the digest handed to the constructor. GetDigest returns this array
            /// itself, not a copy.
            /// </summary>
            byte[] hash;

            public HashSource(byte[] hash)
            {
                this.hash = hash;
            }
            #region IStreamSource Members

            /// <summary>
            /// No stream is offered, so content data can reach verification only through GetDigest.
            /// </summary>
            public Stream CreateNewStream()
            {
                return null;
            }

            /// <summary>
            /// Returns the same hash whatever digest OID is asked for, so it only fits when the
            /// hash was computed with the signature's own digest algorithm.
            /// </summary>
            public byte[] GetDigest(string digestOid)
            {
                return hash;
            }

            #endregion
        }

        #endregion

        #region Constructors

        public SignatureViewer()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the signed file, fills the signer labels, then starts hashing the content file
        /// with the signature's digest algorithm; with no signature or no certificate it shows the
        /// no-signer text and starts no hashing.
        /// </summary>
        public override void Verify(string contentFilename, string cryptedFilename)
        {
            base.Verify(contentFilename, cryptedFilename);
            // The bytes are kept in a field so VerifyHash can build a fresh CMSSignedData from
            // them later.
            cryptedFileBuffer = System.IO.File.ReadAllBytes(cryptedFilename);
            CMSSignedData signedData = new CMSSignedData();
            signedData.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(cryptedFileBuffer)));
            // Both counts are checked because signedData[0] and Certificates[0] are indexed below.
            if (signedData.SignatureCount > 0 &&
                signedData.Certificates.Count > 0)
            {
                CMSSignature signature = signedData[0];

                // A signed signing-time attribute wins; the first timestamp's generation time is
                // used only when that attribute is absent. With neither, the time label stays
                // empty.
                if (!signature.SigningTime.HasValue)
                {
                    if (signature.Timestamps.Count > 0)
                    {
                        // The collection is non-generic, so each entry is cast to TimeStampToken.
                        // Like the signing-time branch, the time is converted to local time for
                        // display.
                        signingTime = ((TimeStampToken)signature.Timestamps[0]).TimeStampInfo.GenTime.ToLocalTime();
                    }
                }
                else
                {
                    signingTime = signature.SigningTime.Value.ToLocalTime();
                }

                // The first certificate is taken as the signer's; common name and serial number
                // attributes are read from its subject.
                IList names = signedData.Certificates[0].SubjectDN.GetValueList(new DerObjectIdentifier(OID_NAME));
                IList idNumbers = signedData.Certificates[0].SubjectDN.GetValueList(new DerObjectIdentifier(OID_IDNUMBER));

                // A missing attribute gives an empty label rather than an exception.
                lbl_SignerName.Text = names.Count > 0 ? (string)names[0] : string.Empty;
                lbl_SignerIdNumber.Text = idNumbers.Count > 0 ? (string)idNumbers[0] : string.Empty;
                lbl_Time.Text = signingTime.HasValue ? signingTime.Value.ToString(DateFormat, Resources.CurrentCulture) : string.Empty;
                // Service.GetAlgorithm turns the signature's digest OID string into the algorithm
                // used for hashing. This keeps the resulting hash comparable with the digest that
                // HashSource later hands back for any OID.
                CalculateHash(contentFilename, Service.GetAlgorithm(signature.DigestAlgorithm.ObjectID.Id));
            }
            else
            {
                // Hashing is not started on this branch, so VerifyHash receives no hash for this
                // file.
                lbl_SignerName.Text = Resources.GetString("Label_", "NoSigner");
                lbl_SignerIdNumber.Text = string.Empty;
                lbl_Time.Text = string.Empty;
            }
        }

        /// <summary>
        /// Runs once the content hash is ready; the signed data is parsed again from the kept
        /// buffer, so Verify must have run first.
        /// </summary>
        protected override void VerifyHash(string fileName, byte[] fileHash)
        {
            base.VerifyHash(fileName, fileHash);
            CMSSignedData signedData = new CMSSignedData();
            // A fresh object is built from the kept bytes, so the data source set below applies
            // only to this verification pass.
            signedData.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(cryptedFileBuffer)));

            // Only detached signatures get the hash source; embedded content is verified as it
            // stands.
            if (!signedData.Content.HasData)
            {
                signedData.SetDataSource(new HashSource(fileHash));
            }

            // Like Verify, this checks only the first signature.
            CMSSignature signature = signedData[0];
            VerificationOptions options = null;
            // The verification form depends on whether the signature carries a timestamp.
            if (signature.Timestamps.Count == 0)
            {
                options = CreateOptions(SignatureForm.CMS);
            }
            else
            {
                options = CreateOptions(SignatureForm.CMSWithTimestampPlaceholder);
            }

            // isValid is assigned inside the if condition below and reused afterwards to choose
            // both icons.
            bool isValid = false;
            string errorDescription;
            // An empty error description means the signature simply did not match, so the
            // hash-mismatch message is shown; otherwise the specific error is shown.
            if (isValid = Verify(signature, options, out errorDescription))
            {
                FormatResultMessage(validColor,
                    "Message_ValidSignature",
                    null,
                    new object[] { ShortFilename(fileName) });
            }
            else if (string.IsNullOrEmpty(errorDescription))
            {
                FormatResultMessage(invalidColor,
                           "Message_InvalidSignatureHash",
                           "Format_Click",
                           new object[] { ShortFilename(fileName) });
            }
            else
            {
                FormatResultMessage(invalidColor, errorDescription, null, null);
            }
            // The signer icon and the overall result icon always show the same outcome here.
            ptb_SignerSignature.Image = isValid ? GetImage("valid") : GetImage("invalid");
            ptb_Result.Image = isValid ? GetImage("valid") : GetImage("invalid");
        }

        /// <summary>
        /// Returns true only for a Valid result; known failures set a localized description, and a
        /// validation exception leaves it null so it reads as a plain mismatch.
        /// </summary>
        protected bool Verify(CMSSignature signature, VerificationOptions options, out string errorDescription)
        {
            // The result stays false unless verification returns Valid. A non-Valid result that
            // throws nothing leaves errorDescription null, so the caller shows the hash-mismatch
            // message.
            bool returnResult = false;
            errorDescription = null;

            try
            {
                returnResult = signature.Verify(options) == SignatureValidity.Valid;
            }
            catch (CertificateInvalidSignature)
            {
                // A certificate whose own signature fails gets its own localized message instead
                // of the generic mismatch text.
                errorDescription = Resources.GetString("Message_", "CertificateInvalidSignature");
            }
            catch (SignatureValidationException)
            {

            }
            catch (CryptographyException ex)
            {
                errorDescription = Resources.GetString("Error_", "Unknown");
                // Unexpected cryptography errors are logged, and the user sees only a generic
                // message.
                Service.LogError(ex);
            }
            catch (WebException)
            {
                // A network failure during verification is reported as a connection problem, not
                // as an invalid signature.
                errorDescription = Resources.GetString("Message_", "ConnectionFailedForVerification");
            }

            return returnResult;
        }

        /// <summary>
        /// Shows the processing icon before hashing starts.
        /// </summary>
        protected override void CalculateHash(string fileName)
        {
            // Only the signer icon changes here. The result icon keeps whatever it showed before.
            ptb_SignerSignature.Image = GetImage("processing");

            base.CalculateHash(fileName);
        }

        /// <summary>
        /// Both icons switch to warning when the content file has to be located.
        /// </summary>
        protected override void FindFile()
        {
            ptb_SignerSignature.Image = GetImage("warning");
            ptb_Result.Image = GetImage("warning");
            FormatResultMessage(warningColor,
                "Message_WarningSignature", "Format_Click", null);
        }

        #endregion

        #region Destructors

        /// <summary>
        /// This follows the standard WinForms dispose pattern: designer components are released
        /// only on an explicit dispose, then the base control cleans up.
        /// </summary>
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
        /// Designer layout code. lbl_Message, ptb_Result, commands and localization belong to the
        /// base viewer and are only adjusted here. Calling SetChildIndex with 0 in sequence moves
        /// each control to the front, so the last one set ends on top.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl_SignerName = new System.Windows.Forms.Label();
            this.lbl_SignerIdNumber = new System.Windows.Forms.Label();
            this.ptb_SignerSignature = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbl_Time = new System.Windows.Forms.Label();
            this.lbl_TimeHeader = new System.Windows.Forms.Label();
            this.lbl_IdNumberHeader = new System.Windows.Forms.Label();
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_Result ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.commands ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.localization ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_SignerSignature ) ).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_Message
            // 
            this.localization.SetResourceKey( this.lbl_Message, null );
            this.lbl_Message.Size = new System.Drawing.Size( 296, 48 );
            // 
            // lbl_SignerName
            // 
            this.lbl_SignerName.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lbl_SignerName.AutoEllipsis = true;
            this.lbl_SignerName.Font = new System.Drawing.Font( "Arial", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.lbl_SignerName.ForeColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 255 ) ) ) ), ( (int)( ( (byte)( 92 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.lbl_SignerName.Location = new System.Drawing.Point( 182, 153 );
            this.lbl_SignerName.Name = "lbl_SignerName";
            this.localization.SetResourceKey( this.lbl_SignerName, null );
            this.lbl_SignerName.Size = new System.Drawing.Size( 225, 36 );
            this.lbl_SignerName.TabIndex = 17;
            this.lbl_SignerName.Text = "<Name Surname>";
            // 
            // lbl_SignerIdNumber
            // 
            this.lbl_SignerIdNumber.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lbl_SignerIdNumber.Font = new System.Drawing.Font( "Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.lbl_SignerIdNumber.ForeColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 255 ) ) ) ), ( (int)( ( (byte)( 92 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.lbl_SignerIdNumber.Location = new System.Drawing.Point( 186, 199 );
            this.lbl_SignerIdNumber.Name = "lbl_SignerIdNumber";
            this.localization.SetResourceKey( this.lbl_SignerIdNumber, null );
            this.lbl_SignerIdNumber.Size = new System.Drawing.Size( 197, 23 );
            this.lbl_SignerIdNumber.TabIndex = 18;
            this.lbl_SignerIdNumber.Text = "<Id Number>";
            // 
            // ptb_SignerSignature
            // 
            this.ptb_SignerSignature.Location = new System.Drawing.Point( 189, 271 );
            this.ptb_SignerSignature.Name = "ptb_SignerSignature";
            this.ptb_SignerSignature.Size = new System.Drawing.Size( 24, 24 );
            this.ptb_SignerSignature.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ptb_SignerSignature.TabIndex = 20;
            this.ptb_SignerSignature.TabStop = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font( "Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.label2.Location = new System.Drawing.Point( 219, 272 );
            this.label2.Name = "label2";
            this.localization.SetResourceKey( this.label2, "Label_Signature" );
            this.label2.Size = new System.Drawing.Size( 100, 23 );
            this.label2.TabIndex = 19;
            this.label2.Text = "Signature";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_Time
            // 
            this.lbl_Time.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lbl_Time.Font = new System.Drawing.Font( "Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.lbl_Time.Location = new System.Drawing.Point( 186, 231 );
            this.lbl_Time.Name = "lbl_Time";
            this.localization.SetResourceKey( this.lbl_Time, null );
            this.lbl_Time.Size = new System.Drawing.Size( 197, 23 );
            this.lbl_Time.TabIndex = 21;
            this.lbl_Time.Text = "<Time>";
            // 
            // lbl_TimeHeader
            // 
            this.lbl_TimeHeader.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lbl_TimeHeader.Font = new System.Drawing.Font( "Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.lbl_TimeHeader.Location = new System.Drawing.Point( 186, 218 );
            this.lbl_TimeHeader.Name = "lbl_TimeHeader";
            this.localization.SetResourceKey( this.lbl_TimeHeader, null );
            this.lbl_TimeHeader.Size = new System.Drawing.Size( 197, 13 );
            this.lbl_TimeHeader.TabIndex = 22;
            this.lbl_TimeHeader.Text = "İmzanın oluşturulduğu tarih :";
            // 
            // lbl_IdNumberHeader
            // 
            this.lbl_IdNumberHeader.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lbl_IdNumberHeader.Font = new System.Drawing.Font( "Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 162 ) ) );
            this.lbl_IdNumberHeader.Location = new System.Drawing.Point( 186, 186 );
            this.lbl_IdNumberHeader.Name = "lbl_IdNumberHeader";
            this.localization.SetResourceKey( this.lbl_IdNumberHeader, null );
            this.lbl_IdNumberHeader.Size = new System.Drawing.Size( 197, 13 );
            this.lbl_IdNumberHeader.TabIndex = 23;
            this.lbl_IdNumberHeader.Text = "T.C. kimlik no :";
            // 
            // SignatureViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.lbl_IdNumberHeader );
            this.Controls.Add( this.lbl_TimeHeader );
            this.Controls.Add( this.lbl_Time );
            this.Controls.Add( this.ptb_SignerSignature );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.lbl_SignerName );
            this.Controls.Add( this.lbl_SignerIdNumber );
            this.Name = "SignatureViewer";
            this.Controls.SetChildIndex( this.lbl_Message, 0 );
            this.Controls.SetChildIndex( this.ptb_Result, 0 );
            this.Controls.SetChildIndex( this.lbl_SignerIdNumber, 0 );
            this.Controls.SetChildIndex( this.lbl_SignerName, 0 );
            this.Controls.SetChildIndex( this.label2, 0 );
            this.Controls.SetChildIndex( this.ptb_SignerSignature, 0 );
            this.Controls.SetChildIndex( this.lbl_Time, 0 );
            this.Controls.SetChildIndex( this.lbl_TimeHeader, 0 );
            this.Controls.SetChildIndex( this.lbl_IdNumberHeader, 0 );
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_Result ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.commands ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.localization ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.ptb_SignerSignature ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        /// <summary>
        /// Verify writes the signer name, ID number and time labels at runtime. The placeholder
        /// texts set in InitializeComponent are visible only until then.
        /// </summary>
        private System.Windows.Forms.Label lbl_SignerName;
        private System.Windows.Forms.Label lbl_SignerIdNumber;
        private System.Windows.Forms.PictureBox ptb_SignerSignature;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbl_Time;
        private System.Windows.Forms.Label lbl_TimeHeader;
        private System.Windows.Forms.Label lbl_IdNumberHeader;

        #endregion
    }
}
