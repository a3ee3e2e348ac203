/*
 * WinForms user control that shows the progress and result of hashing and verifying a file, using
 * a result icon, a colored message that can hold one clickable link, and a status strip. Verify
 * shows the file name in the status strip and makes sure the message label has a handle. Each
 * CalculateHash variant checks that the file exists and is free, shows a processing state, takes
 * the shared progress wrapper from StartProgress, and asks Service to hash asynchronously. The
 * hash is then passed to the overridable VerifyHash. The service is resolved from
 * ServiceContainer, and CreateOptions trusts every certificate file found in its certification
 * path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Windows.Forms;

namespace JALLELIX.Evnotia.WinControls
{
    public class CryptedFileViewer : UserControlBase
    {
        /// <summary>
        /// Message colors passed to FormatResultMessage; only processingColor is used in this
        /// class, and the others are left to subclasses.
        /// </summary>
        protected Color validColor = Color.FromArgb(59, 196, 0);
        protected Color invalidColor = Color.FromArgb(255, 0, 0);
        protected Color warningColor = Color.FromArgb(255, 173, 37);
        protected Color processingColor = Color.FromArgb(143, 147, 176);

        /// <summary>
        /// Created lazily by StartProgress and then reused by every later hash run, so the Ending
        /// handler is attached only once.
        /// </summary>
        private ProgressBarCallbackWrapper progressCallback;
        /// <summary>
        /// Longest file name ShortFilename returns unshortened, including the three-character
        /// ellipsis it adds.
        /// </summary>
        private readonly int MAX_FILENAME_LENGTH = 30;
        /// <summary>
        /// Set to true as each hash attempt starts; reset to false only when the file is busy and
        /// the parent form is closed.
        /// </summary>
        private bool isReady;

        private System.ComponentModel.IContainer components = null;
        protected PictureBox ptb_Result;
        protected LinkLabel lbl_Message;
        protected StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;
        private ToolStripStatusLabel lbl_Status;
        private ToolStripStatusLabel lbl_CryptedFilename;
        private PictureBox ptb_Logo;
        private PictureBox ptb_RunningMan;

        public CryptedFileViewer()
        {
            InitializeComponent();

            // Images are loaded only when a resource source exists; otherwise the picture boxes
            // stay empty.
            if (Resources != null)
            {
                ptb_RunningMan.Image = GetImage("runningman");
                ptb_Logo.Image = GetImage("logo");
            }

            lbl_Status.BackColor = SystemColors.Control;
            lbl_CryptedFilename.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Aborts any running progress once the handle is gone, because the wrapper reports into
        /// this control's progress bar.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            StopProgress();
        }

        /// <summary>
        /// The attribute only tells the designer the default; the actual value is stored on the
        /// status strip.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool SizingGrip
        {
            get { return statusStrip1.SizingGrip; }
            set { statusStrip1.SizingGrip = value; }
        }

        /// <summary>
        /// Derives the content file by dropping the last extension, for example a folder's
        /// "report.pdf.p7m" maps to "report.pdf" in the same folder.
        /// </summary>
        public void Verify(string cryptedFilename)
        {
            string contentFilename = Path.Combine(Path.GetDirectoryName(cryptedFilename),
                Path.GetFileNameWithoutExtension(cryptedFilename));

            Verify(contentFilename, cryptedFilename);
        }

        public virtual void Verify(string contentFilename, string cryptedFilename)
        {
            StopProgress();
            lbl_CryptedFilename.Text = Path.GetFileName(cryptedFilename);
            // The hash's result comes from a pool thread and reaches the message through Invoke,
            // which marshals only once the label has a handle; Service.VerifyFile verifies before
            // it shows the dialog.
            IntPtr handle = lbl_Message.Handle;
        }

        protected virtual void CalculateHash(string fileName)
        {
            isReady = true;

            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                // A busy file closes the hosting form instead of hashing, and IsReady then reports
                // false.
                if (Service.IsFileFree(this, fileName))
                {
                    lbl_Status.Text = Resources.GetString("Label_", "CalculatingHash");
                    ptb_Result.Image = GetImage("processing");

                    this.FormatResultMessage(processingColor, "Message_WaitCalculatingHash", null, ShortFilename(fileName));

                    // The closure captures fileName so the asynchronous result is checked against
                    // the same file that was hashed.
                    Action<Byte[]> callback = (Byte[] hash) => { VerifyHash(fileName, hash); };

                    IProgressCallback progressCallback = StartProgress();

                    // Call our service. It is an async process.
                    Service.CalculateHash(fileName, progressCallback, callback);
                }
                else
                {
                    ForceClose();
                    isReady = false;
                }
            }
            else
            {
                // A missing or empty name does not hash; the FindFile hook runs instead and
                // isReady stays true.
                this.FindFile();
            }
        }

        /// <summary>
        /// Same flow as the one-argument overload, but the algorithm name is passed through to the
        /// service.
        /// </summary>
        protected virtual void CalculateHash(string fileName, string algorithm)
        {
            isReady = true;
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                if (Service.IsFileFree(this, fileName))
                {
                    lbl_Status.Text = Resources.GetString("Label_", "CalculatingHash");
                    ptb_Result.Image = GetImage("processing");
                    FormatResultMessage(processingColor, "Message_WaitCalculatingHash", null, ShortFilename(fileName));

                    Action<Byte[]> callback = (Byte[] hash) => { this.VerifyHash(fileName, hash); };
                    IProgressCallback progressCallback = this.StartProgress();

                    // Call our service. It is an async process.
                    Service.CalculateHash(fileName, progressCallback, callback, algorithm);
                }
                else
                {
                    this.ForceClose();
                    isReady = false;
                }
            }
            else
            {
                FindFile();
            }
        }


        /// <summary>
        /// Same checks and flow as CalculateHash; the hash again goes to VerifyHash.
        /// </summary>
        protected virtual void CalculateHashTimeStamp(string fileName)
        {
            isReady = true;

            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                if (Service.IsFileFree(this, fileName))
                {
                    lbl_Status.Text = Resources.GetString("Label_", "CalculatingHash");
                    ptb_Result.Image = GetImage("processing");

                    this.FormatResultMessage(processingColor, "Message_WaitCalculatingHash", null, ShortFilename(fileName));

                    Action<Byte[]> callback = (Byte[] hash) => { VerifyHash(fileName, hash); };

                    IProgressCallback progressCallback = StartProgress();

                    // Call our service. It is an async process.
                    Service.CalculateHash(fileName, progressCallback, callback);
                }
                else
                {
                    ForceClose();
                    isReady = false;
                }
            }
            else
            {
                this.FindFile();
            }
        }

        /// <summary>
        /// Same as the one-argument timestamp variant, with the algorithm passed on to the service.
        /// </summary>
        protected virtual void CalculateHashTimeStamp(string fileName, string algorithm)
        {
            isReady = true;
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                if (Service.IsFileFree(this, fileName))
                {
                    lbl_Status.Text = Resources.GetString("Label_", "CalculatingHash");
                    ptb_Result.Image = GetImage("processing");

                    this.FormatResultMessage(processingColor, "Message_WaitCalculatingHash", null, ShortFilename(fileName));
                    Action<Byte[]> callback = (Byte[] hash) => { VerifyHash(fileName, hash); };
                    IProgressCallback progressCallback = StartProgress();

                    // Call our service. It is an async process.
                    Service.CalculateHash(fileName, progressCallback, callback, algorithm);
                }
                else
                {
                    ForceClose();
                    isReady = false;
                }
            }
            else
            {
                FindFile();
            }
        }

        /// <summary>
        /// Hook that receives the computed hash; it does nothing here.
        /// </summary>
        protected virtual void VerifyHash(string fileName, byte[] fileHash)
        { }

        protected virtual void FindFile()
        { }

        /// <summary>
        /// Does nothing when the control is not hosted on a form.
        /// </summary>
        protected void ForceClose()
        {
            if (ParentForm != null)
            {
                ParentForm.Close();
            }
        }

        public bool IsReady
        {
            get
            {
                return isReady;
            }
        }

        /// <summary>
        /// Returns the same wrapper on every call; it is built on first use around this control and
        /// its progress bar.
        /// </summary>
        public IProgressCallback StartProgress()
        {
            if (progressCallback == null)
            {
                progressCallback = new ProgressBarCallbackWrapper(this, progressBar);
                progressCallback.Ending += new EventHandler(Callback_Ending);
            }
            return progressCallback;
        }

        /// <summary>
        /// Safe to call before any progress has started, because nothing is aborted until the
        /// wrapper exists.
        /// </summary>
        public void StopProgress()
        {
            if (progressCallback != null)
                progressCallback.Abort();
        }

        private void Callback_Ending(object sender, EventArgs e)
        {
            OnCallbackEnding(sender, e);
        }

        /// <summary>
        /// Resets the bar to its minimum and clears the status text when the wrapper signals its
        /// end.
        /// </summary>
        protected virtual void OnCallbackEnding(object sender, EventArgs e)
        {
            this.progressBar.Value = this.progressBar.Minimum;
            lbl_Status.Text = string.Empty;
        }

        private void Message_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnResultMessageClicked(sender, e);
        }

        /// <summary>
        /// Lets the user choose a single file and starts a new hash of it through the one-argument
        /// CalculateHash.
        /// </summary>
        protected virtual void OnResultMessageClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = false;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.CalculateHash(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Full date and time pattern of the current culture, looked up on each read.
        /// </summary>
        protected string DateFormat
        {
            get
            {
                return CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
            }
        }

        private delegate void FormatResultMessageHandler(Color foreColor, string textKey, string linkKey, params object[] formats);

        /// <summary>
        /// Calls made from another thread are marshalled onto the label's thread and re-enter this
        /// method. With no linkKey, any link is cleared. Otherwise the link covers the first
        /// occurrence of the link text inside the formatted message, and the message is colored
        /// with foreColor.
        /// </summary>
        protected void FormatResultMessage(Color foreColor, string textKey, string linkKey, params object[] formats)
        {
            if (this.lbl_Message.InvokeRequired)
            {
                this.lbl_Message.Invoke(new FormatResultMessageHandler(FormatResultMessage), foreColor, textKey, linkKey, formats);
            }
            else
            {
                string text = Resources.GetString(textKey);
                if (string.IsNullOrEmpty(linkKey))
                {
                    this.lbl_Message.Text = (formats != null) ? string.Format(text, formats) : text;
                    this.lbl_Message.LinkArea = new LinkArea();
                }
                else
                {
                    text = (formats != null) ? string.Format(text, formats) : text;
                    string linkText = Resources.GetString(linkKey);

                    this.lbl_Message.Text = text;
                    this.lbl_Message.LinkArea = new LinkArea(text.IndexOf(linkText), linkText.Length);
                    this.lbl_Message.ActiveLinkColor = foreColor;
                }

                this.lbl_Message.ForeColor = foreColor;
            }
        }

        protected System.Drawing.Image GetImage(string imageKey)
        {
            return Resources.GetObject(imageKey) as System.Drawing.Image;
        }

        /// <summary>
        /// Keeps the end of the name. For example, a 40-character name becomes "..." plus its last
        /// 27 characters, 30 in total, while a name of exactly 30 characters is returned as is.
        /// </summary>
        protected string ShortFilename(string fileName)
        {
            string file = Path.GetFileName(fileName);
            int substrLength = MAX_FILENAME_LENGTH - 3;
            if (file.Length <= MAX_FILENAME_LENGTH)
            {
                return file;
            }

            return file.Substring(file.Length - substrLength, substrLength).Insert(0, "...");
        }

        /// <summary>
        /// Extended key usage criticality on timestamp certificates is ignored. Each file in the
        /// certification directory is read whole as one certificate and trusted; if the directory
        /// is missing, no certificates are added.
        /// </summary>
        protected virtual VerificationOptions CreateOptions(SignatureForm form)
        {
            var options = new VerificationOptions();
            options.IgnoreTSPExtendedKeyUsageCriticality = true;
            options.Form = form;

            string certificationPath = this.Service.GetCertificationPath();
            if (Directory.Exists(certificationPath))
            {
                foreach (string file in Directory.GetFiles(certificationPath))
                {
                    X509Certificate cert = new X509Certificate(File.ReadAllBytes(file));
                    options.TrustedCertificates.Add(cert);
                }
            }

            return options;
        }

        /// <summary>
        /// Resolved from the container on every access, not cached.
        /// </summary>
        public Service Service
        {
            get { return JALLELIX.ServiceContainer.Get<Service>(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls, with the message label's LinkClicked routed to
        /// Message_LinkClicked.
        /// </summary>
        private void InitializeComponent()
        {
            this.ptb_Result = new PictureBox();
            this.lbl_Message = new LinkLabel();
            this.statusStrip1 = new StatusStrip();
            this.progressBar = new ToolStripProgressBar();
            this.lbl_Status = new ToolStripStatusLabel();
            this.lbl_CryptedFilename = new ToolStripStatusLabel();
            this.ptb_Logo = new PictureBox();
            this.ptb_RunningMan = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Result)).BeginInit();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Logo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_RunningMan)).BeginInit();
            this.SuspendLayout();
            // 
            // ptb_Result
            // 
            this.ptb_Result.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ptb_Result.Location = new Point(28, 338);
            this.ptb_Result.Name = "ptb_Result";
            this.ptb_Result.Size = new Size(48, 48);
            this.ptb_Result.SizeMode = PictureBoxSizeMode.StretchImage;
            this.ptb_Result.TabIndex = 16;
            this.ptb_Result.TabStop = false;
            // 
            // lbl_Message
            // 
            this.lbl_Message.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbl_Message.AutoEllipsis = true;
            this.lbl_Message.Font = new Font("Arial", 8F, FontStyle.Bold);
            this.lbl_Message.LinkArea = new LinkArea(0, 0);
            this.lbl_Message.Location = new Point(82, 325);
            this.lbl_Message.Name = "lbl_Message";
            this.localization.SetResourceKey(this.lbl_Message, null);
            this.lbl_Message.Size = new Size(318, 76);
            this.lbl_Message.TabIndex = 15;
            this.lbl_Message.Text = "<Message>";
            this.lbl_Message.TextAlign = ContentAlignment.MiddleLeft;
            this.lbl_Message.LinkClicked += new LinkLabelLinkClickedEventHandler(this.Message_LinkClicked);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.progressBar,
                this.lbl_Status,
                this.lbl_CryptedFilename});
            this.statusStrip1.Location = new Point(0, 423);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(420, 22);
            this.statusStrip1.TabIndex = 14;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(100, 16);
            // 
            // lbl_Status
            // 
            this.lbl_Status.BorderSides = ToolStripStatusLabelBorderSides.Right;
            this.lbl_Status.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new Size(4, 17);
            // 
            // lbl_CryptedFilename
            // 
            this.lbl_CryptedFilename.AutoToolTip = true;
            this.lbl_CryptedFilename.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.lbl_CryptedFilename.Name = "lbl_CryptedFilename";
            this.lbl_CryptedFilename.Size = new Size(0, 17);
            this.lbl_CryptedFilename.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ptb_Logo
            // 
            this.ptb_Logo.Location = new Point(122, 8);
            this.ptb_Logo.Name = "ptb_Logo";
            this.ptb_Logo.Size = new Size(235, 98);
            this.ptb_Logo.TabIndex = 13;
            this.ptb_Logo.TabStop = false;
            // 
            // ptb_RunningMan
            // 
            this.ptb_RunningMan.Location = new Point(18, 112);
            this.ptb_RunningMan.Name = "ptb_RunningMan";
            this.ptb_RunningMan.Size = new Size(136, 205);
            this.ptb_RunningMan.TabIndex = 12;
            this.ptb_RunningMan.TabStop = false;
            // 
            // CryptedFileViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.ptb_Result);
            this.Controls.Add(this.lbl_Message);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.ptb_Logo);
            this.Controls.Add(this.ptb_RunningMan);
            this.Name = "CryptedFileViewer";
            this.Size = new Size(420, 445);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Result)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Logo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_RunningMan)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
