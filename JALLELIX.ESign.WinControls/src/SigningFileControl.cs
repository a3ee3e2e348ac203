using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using JALLELIX.ESign;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// Provides a composite control that allows selection of a specific file for signing.
    /// </summary>
    public class SigningFileControl : UserControlBase
    {
        private string filename;
        private bool showOnlyHash;
        private string[] filenames;
        private string[] filenamelist;

        /// <summary>
        /// Initializes a new instance of the <see cref="SigningFileControl"/> class.
        /// </summary>
        public SigningFileControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when the <see cref="UserControlBase">control</see> has got focus.
        /// </summary>
        /// <param name="e">Data for the <see cref="UserControlBase.GotFocus"/> event.</param>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            // While ShowOnlyHash hides the button, this call has no effect.
            btn_Browse.Focus();
        }

        /// <summary>
        /// Gets or sets the name of the file to be signed.
        /// </summary>
        /// <value>The full path of the file to be signed.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Localizable(false)]
        [Browsable(false)]
        public string Filename
        {
            get { return this.filename; }
            // FilenameChanged is raised only when the value differs, so assigning the same path
            // again does not refresh the display.
            set
            {
                if (this.filename != value)
                {
                    this.filename = value;
                    this.OnFilenameChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the array of names of the files to be signed.
        /// </summary>
        /// <value>The full paths of the files to be signed.</value>
        public string[] Filenames
        {
            get { return this.filenames; }
            // This is a reference comparison, so reassigning the same array instance does nothing.
            // A null or empty array leaves Filename as it was. When the first entry equals the
            // current Filename, FillValues does not run again.
            set
            {
                if (this.filenames != value)
                {
                    this.filenames = value;

                    if (this.filenames != null && this.filenames.Length > 0)
                    {
                        this.Filename = this.filenames[0];
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of original filenames associated with the selected file(s).
        /// Used in the multi-hash popup to show friendly names.
        /// </summary>
        /// <value>The array of original file names.</value>
        public string[] FilenameList
        {
            // Read by index alongside Filenames. A missing or null entry is shown as its 1-based
            // position, e.g. "2" for the second file.
            get { return filenamelist; }
            set { filenamelist = value; }
        }

        /// <summary>
        /// Occurs when the filename has changed.
        /// </summary>
        public event System.EventHandler FilenameChanged;

        /// <summary>
        /// Raises the <see cref="FilenameChanged"/> event.
        /// </summary>
        protected virtual void OnFilenameChanged()
        {
            // Cleared first so the box stays empty for a null or empty filename, since FillValues
            // then writes nothing.
            this.txt_FileInformation.Text = string.Empty;
            
            this.FillValues();

            if (this.FilenameChanged != null)
            {
                this.FilenameChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the input file is a precalculated hash.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowOnlyHash
        {
            get { return this.showOnlyHash; }
            set
            {
                if (this.showOnlyHash != value)
                {
                    this.showOnlyHash = value;
                    this.OnShowOnlyHashChanged();
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="ShowOnlyHash"/> value has changed.
        /// </summary>
        protected virtual void OnShowOnlyHashChanged()
        {
            this.lbl_FileLabel.Text = this.showOnlyHash ? Resources.GetString("Label_InputHash") : Resources.GetString("Label_InputFile");

            this.btn_Browse.Visible = !showOnlyHash;
            
            // The widths stay balanced only because the setter calls this on an actual change. The
            // first switch to true widens the box by 10 from the designer width of 212.
            if (this.showOnlyHash)
            {
                this.txt_FileInformation.Width += 10;
            }
            else
            {
                this.txt_FileInformation.Width -= 10;
            }

            this.FillValues();
        }

        /// <summary>
        /// Fills the corresponding values.
        /// </summary>
        private void FillValues()
        {
            // With no filename nothing is updated, including label and box visibility.
            if (!string.IsNullOrEmpty(this.filename))
            {
                // If ShowOnlyHash is true, the input is the hash
                if (this.showOnlyHash)
                {
                    // With more than one file, every file is hashed and listed in a message box,
                    // and the label and box are hidden. This happens on each filename change or
                    // ShowOnlyHash switch.
                    if (filenames != null && filenames.Length > 1)
                    {
                        // calculate the first file hash..
                        byte[] buffer = HashingHelper.SHA1FromFile(this.filenames[0]);

                        // ..and display the first
                        this.txt_FileInformation.Text = this.CalculateHexadecimal(buffer, 2).ToUpperInvariant();

                        // Built as the header, then a name line and a hash line per file, then the
                        // footer.
                        System.Text.StringBuilder builder = new System.Text.StringBuilder();
                        // multiple hashes..
                        builder.Append(Resources.GetString("Message_MultiHash_Header")).Append("\n\n");

                        // ..append the hash for each file.
                        for (int i = 0; i < Filenames.Length; ++i)
                        {
                            builder.Append(Resources.GetString("Message_MultiHash_FileName")).AppendFormat(": \"{0}\" \n", (FilenameList != null && FilenameList.Length > i && FilenameList[i] != null) ? FilenameList[i] : (i + 1).ToString())
                                .Append(Resources.GetString("Message_MultiHash_FileHash")).AppendFormat(": {0,-44} \n\n", this.CalculateHexadecimal(HashingHelper.SHA1FromFile(this.filenames[i]), 2).ToUpperInvariant());
                        }

                        // end
                        builder.Append(Resources.GetString("Message_MultiHash_Footer"));

                        MessageBox.Show(builder.ToString(), Resources.GetString("Message_MultiHash_Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        lbl_FileLabel.Visible = false;
                        txt_FileInformation.Visible = false;
                    }
                    else
                    {
                        // calculate hash of single file
                        byte[] buffer = HashingHelper.SHA1FromFile(this.filename);
                        // give the hash to field
                        this.txt_FileInformation.Text = this.CalculateHexadecimal(buffer, 2).ToUpperInvariant();

                        // Restores visibility after a multi-file display hid these.
                        lbl_FileLabel.Visible = true;
                        txt_FileInformation.Visible = true;
                    }
                }
                else
                {
                    // Same restore as in the single-hash branch.
                    this.lbl_FileLabel.Visible = true;
                    this.txt_FileInformation.Visible = true;

                    this.txt_FileInformation.Text = this.filename;
                }
            }
        }
        
        /// <summary>
        /// Converts the data to a hexadecimal string, separating each group of bytes with a space.
        /// </summary>
        /// <param name="data">The bytes to convert.</param>
        /// <param name="padding">The number of bytes per group; 0 for no grouping.</param>
        /// <returns>The hexadecimal representation of the data.</returns>
        private string CalculateHexadecimal(byte[] data, int padding)
        {
            // Example: {0xAB, 0xCD, 0x01} with padding 2 gives "abcd 01". A 20-byte SHA-1 with
            // padding 2 gives 40 hex digits in 10 groups, 49 characters.
            string hxStr = "";
            
            for (int i = 0; i < data.Length; i++)
            {
                hxStr += string.Format("{0:x2}", data[i]);
                if (padding > 0 && (i + 1) % padding == 0)
                {
                    hxStr += " ";
                }
            }

            // Drops the space added after a final full group. Output is lower case, and callers
            // upper-case it.
            return hxStr.TrimEnd();
        }

        /// <summary>
        /// Processing of Browse Button. Called by an event.
        /// </summary>
        /// <param name="sender">the button that is pushed</param>
        /// <param name="e"></param>
        private void Browse_Click(object sender, System.EventArgs e)
        {
            // A zero-length file is rejected inside FileOk, which keeps the dialog open for
            // another choice.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = false;
                dialog.FileOk += delegate(object dialogSender, System.ComponentModel.CancelEventArgs args)
                {
                    FileInfo fi = new FileInfo(dialog.FileName);
                    if (fi.Length == 0)
                    {
                        JALLELIX.Windows.Forms.MessageWindow.ShowLocalized(this, "Error_", "FileLengthZero", "FileLengthZero_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        args.Cancel = true;
                    }
                };

                if (!string.IsNullOrEmpty(this.filename))
                {
                    // The dialog starts in the folder of the current file, if there is one.
                    dialog.InitialDirectory = Path.GetDirectoryName(this.filename);
                }

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Set only on OK. Choosing the same path as before raises no FilenameChanged.
                    this.Filename = dialog.FileName;
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Browse = new System.Windows.Forms.Button();
            this.txt_FileInformation = new System.Windows.Forms.TextBox();
            this.lbl_FileLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_Browse
            // 
            this.btn_Browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.btn_Browse, null);
            this.btn_Browse.Location = new System.Drawing.Point(326, 1);
            this.btn_Browse.Name = "btn_Browse";
            this.localization.SetResourceKey(this.btn_Browse, "Button_Browse");
            this.btn_Browse.Size = new System.Drawing.Size(75, 23);
            this.btn_Browse.TabIndex = 5;
            this.btn_Browse.Text = "Browse";
            this.btn_Browse.UseVisualStyleBackColor = true;
            this.btn_Browse.Click += new EventHandler(this.Browse_Click);
            // 
            // txt_FileInformation
            // 
            this.txt_FileInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_FileInformation.Location = new System.Drawing.Point(108, 3);
            this.txt_FileInformation.Name = "txt_FileInformation";
            this.txt_FileInformation.ReadOnly = true;
            this.txt_FileInformation.Size = new System.Drawing.Size(212, 20);
            this.txt_FileInformation.TabIndex = 4;
            // 
            // lbl_FileLabel
            // 
            this.lbl_FileLabel.Location = new System.Drawing.Point(2, 1);
            this.lbl_FileLabel.Name = "lbl_FileLabel";
            this.localization.SetResourceKey(this.lbl_FileLabel, "Label_InputFile");
            this.lbl_FileLabel.Size = new System.Drawing.Size(100, 23);
            this.lbl_FileLabel.TabIndex = 3;
            this.lbl_FileLabel.Text = "Input File";
            this.lbl_FileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SigningFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_Browse);
            this.Controls.Add(this.txt_FileInformation);
            this.Controls.Add(this.lbl_FileLabel);
            this.Name = "SigningFileControl";
            this.Size = new System.Drawing.Size(403, 26);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btn_Browse;
        private System.Windows.Forms.TextBox txt_FileInformation;
        private System.Windows.Forms.Label lbl_FileLabel;
    }
}
