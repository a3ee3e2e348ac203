/*
 * Edits the time stamp server settings: an authentication flag, server address, user name and
 * password, read from and written back to Service.ESignSection. OnLoad fills the fields,
 * decrypting the stored Base64 password, enables the text boxes to match the check box, and
 * records a snapshot string. HasChanged compares that snapshot with a fresh one. UpdateSettings
 * writes the trimmed values back, encrypting the password and Base64-encoding it, so a stored
 * password can be read back only with the same cipher settings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml.Serialization;
using JALLELIX.ESign;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// Provides a control for editing the time stamp server settings.
    /// </summary>
    public class TimeStampSettings : UserControlBase
    {
        /// <summary>        
        /// Initializes a new instance of the <see cref="TimeStampSettings"/> class.
        /// </summary>
        public TimeStampSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Snapshot from GenerateValue taken at the end of Initialize; it stays null until then,
        /// which HasChanged reads as no change.
        /// </summary>
        private string initializedValue;

        /// <summary>
        /// Indicates that authentication is enabled while the address, user name or password is missing.
        /// </summary>
        public bool InvalidSettings = false;

        /// <summary>
        /// Called when [Load]
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Initialize();
        }

        // Creates the AES-128 cipher used to protect the stored time stamp password.
        private System.Security.Cryptography.RijndaelManaged createDefaultAES()
        {
            // Builds a fresh cipher for each call; encryption and decryption must use identical
            // key, IV, mode and padding, or the stored password cannot be read back.
            System.Security.Cryptography.RijndaelManaged AES128 = new RijndaelManaged();
            AES128.KeySize = 128;
            AES128.BlockSize = 128;
            AES128.Mode = CipherMode.CBC;
            AES128.Padding = PaddingMode.PKCS7;

            byte[] byteIV_Key = Guid.Parse("00000000-0000-0000-0000-000000000000").ToByteArray();
            AES128.IV = byteIV_Key;
            AES128.Key = byteIV_Key;

            return AES128;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes in one final block; PKCS7 pads to the next 16-byte boundary, so
        /// 5 input bytes give 16 output bytes and 16 give 32.
        /// </summary>
        public byte[] EcryptAES128(string dataString)
        {
            System.Security.Cryptography.RijndaelManaged AES128 = createDefaultAES();

            byte[] encrypted;

            byte[] bytesInput = Encoding.UTF8.GetBytes(dataString);

            ICryptoTransform encryptCrypt = AES128.CreateEncryptor();
            encrypted = encryptCrypt.TransformFinalBlock(bytesInput, 0, bytesInput.Length);

            return encrypted;
        }

        /// <summary>
        /// Reverses EcryptAES128 and strips the PKCS7 padding, and the caller decodes the result as
        /// UTF-8. Input whose length is not a multiple of 16, or whose padding does not check out,
        /// makes TransformFinalBlock throw a CryptographicException.
        /// </summary>
        public byte[] DecryptAES128(byte[] dataString)
        {
            System.Security.Cryptography.RijndaelManaged AES128 = createDefaultAES();

            byte[] decrypted;

            ICryptoTransform decryptCrypt = AES128.CreateDecryptor();
            decrypted = decryptCrypt.TransformFinalBlock(dataString, 0, dataString.Length);

            return decrypted;
        }

        /// <summary>
        /// Indicates whether the selected values have changed since the initialization of the control.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                // Reset and recomputed on every read, so InvalidSettings is current only after
                // HasChanged or NeedsRestart has been read; because of the trimming, a field
                // holding only spaces counts as missing.
                InvalidSettings = false;
                if (chk_TimeStampAuth.Checked)
                {
                    if (String.IsNullOrEmpty(txt_TimeStampPassword.Text.Trim()) ||
                        String.IsNullOrEmpty(txt_TimeStampUsername.Text.Trim()) ||
                        String.IsNullOrEmpty(txt_TimeStampAddress.Text.Trim()))
                    {
                        InvalidSettings = true;
                    }
                }
                // Before Initialize has run there is no baseline, so nothing is reported as
                // changed.
                if (this.initializedValue == null)
                {
                    return false;
                }

                return this.initializedValue != this.GenerateValue();
            }
        }

        /// <summary>
        /// Writes the entered values to the time stamp configuration.
        /// </summary>
        public void UpdateSettings()
        {
            // Values are trimmed before storage, and the password is stored as Base64 of its AES
            // output, the form Initialize expects to decode.
            Service.ESignSection.UseTimeStampAuth = chk_TimeStampAuth.Checked;
            Service.ESignSection.Timestamp.ServerUrl = txt_TimeStampAddress.Text.Trim();
            Service.ESignSection.Timestamp.Username = txt_TimeStampUsername.Text.Trim();
            Service.ESignSection.Timestamp.Password = Convert.ToBase64String(EcryptAES128(txt_TimeStampPassword.Text.Trim()));
        }

        /// <summary>
        /// Validates the given settings.
        /// </summary>
        public bool ValidateSettings()
        {
            return true;
        }

        /// <summary>
        /// Indicates whether application configuration has been changed by this control.
        /// </summary>
        public bool NeedsRestart
        {
            get
            {
                // Reading this also refreshes InvalidSettings through HasChanged.
                return this.HasChanged;
            }
        }


        #region Helper Functions
        /// <summary>
        /// Loads the current time stamp settings into the controls.
        /// </summary>
        private void Initialize()
        {
            // Without Resources the fields keep their designer defaults and initializedValue stays
            // null, so HasChanged keeps returning false.
            if (Resources != null)
            {
                this.chk_TimeStampAuth.Checked = Service.ESignSection.UseTimeStampAuth;
                this.txt_TimeStampAddress.Text = Service.ESignSection.Timestamp.ServerUrl;
                this.txt_TimeStampUsername.Text = Service.ESignSection.Timestamp.Username;
                // The stored password must be the Base64 text written by UpdateSettings;
                // Convert.FromBase64String throws FormatException on anything else and
                // ArgumentNullException on null.
                this.txt_TimeStampPassword.Text = Encoding.UTF8.GetString(DecryptAES128(Convert.FromBase64String(Service.ESignSection.Timestamp.Password)));

                // Called explicitly because setting Checked raises CheckedChanged only when the
                // value changes; a stored false on an already unchecked box would otherwise leave
                // the Enabled states untouched.
                this.TimeStampComponents();

                // Taken after the Enabled states are set, since GenerateValue leaves out disabled
                // fields.
                this.initializedValue = this.GenerateValue();
            }
        }

        private string GenerateValue()
        {
            // Concatenates the flag and the texts of enabled fields. For example, checked with
            // address "ts", user "u" and password "p" gives "1tsup", while unchecked gives "0"
            // whatever the boxes hold, so edits to disabled fields don't count as changes.
            return string.Format(
                    "{0}{1}{2}{3}",
                    (this.chk_TimeStampAuth.Checked) ? 1 : 0,
                    (this.txt_TimeStampAddress.Enabled) ? this.txt_TimeStampAddress.Text : "",
                    (this.txt_TimeStampUsername.Enabled) ? this.txt_TimeStampUsername.Text : "",
                    (this.txt_TimeStampPassword.Enabled) ? this.txt_TimeStampPassword.Text : "");
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Enables or disables the time stamp controls when the authentication box is checked or unchecked.
        /// </summary>
        private void chk_TimeStampAuth_CheckedChanged(object sender, EventArgs e)
        {
            this.TimeStampComponents();
        }

        private void TimeStampComponents()
        {
            // Labels follow their text boxes, and GenerateValue relies on these Enabled flags.
            if (this.chk_TimeStampAuth.Checked)
            {
                this.txt_TimeStampAddress.Enabled = true;
                this.txt_TimeStampUsername.Enabled = true;
                this.txt_TimeStampPassword.Enabled = true;

                this.lbl_TimeStampAddress.Enabled = true;
                this.lbl_TimeStampUsername.Enabled = true;
                this.lbl_TimeStampPassword.Enabled = true;
            }
            else
            {
                this.txt_TimeStampAddress.Enabled = false;
                this.txt_TimeStampUsername.Enabled = false;
                this.txt_TimeStampPassword.Enabled = false;

                this.lbl_TimeStampAddress.Enabled = false;
                this.lbl_TimeStampUsername.Enabled = false;
                this.lbl_TimeStampPassword.Enabled = false;
            }
        }

        private void txt_TimeStampUsername_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txt_TimeStampUsername_Validating(object sender, CancelEventArgs e)
        {
        }
        #endregion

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeStampSettings));
            this.lbl_TimeStampAddress = new System.Windows.Forms.Label();
            this.chk_TimeStampAuth = new System.Windows.Forms.CheckBox();
            this.txt_TimeStampAddress = new System.Windows.Forms.TextBox();
            this.lbl_TimeStampUsername = new System.Windows.Forms.Label();
            this.txt_TimeStampUsername = new System.Windows.Forms.TextBox();
            this.txt_TimeStampPassword = new System.Windows.Forms.TextBox();
            this.lbl_TimeStampPassword = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_TimeStampAddress
            // 
            resources.ApplyResources(this.lbl_TimeStampAddress, "lbl_TimeStampAddress");
            this.lbl_TimeStampAddress.Name = "lbl_TimeStampAddress";
            this.localization.SetResourceKey(this.lbl_TimeStampAddress, "Label_TimeStampAddress");
            // 
            // chk_TimeStampAuth
            // 
            resources.ApplyResources(this.chk_TimeStampAuth, "chk_TimeStampAuth");
            this.commands.SetCommand(this.chk_TimeStampAuth, null);
            this.chk_TimeStampAuth.Name = "chk_TimeStampAuth";
            this.localization.SetResourceKey(this.chk_TimeStampAuth, "Label_TimeStampAuth");
            this.chk_TimeStampAuth.UseVisualStyleBackColor = true;
            this.chk_TimeStampAuth.CheckedChanged += new System.EventHandler(this.chk_TimeStampAuth_CheckedChanged);
            // 
            // txt_TimeStampAddress
            // 
            resources.ApplyResources(this.txt_TimeStampAddress, "txt_TimeStampAddress");
            this.txt_TimeStampAddress.Name = "txt_TimeStampAddress";
            // 
            // lbl_TimeStampUsername
            // 
            resources.ApplyResources(this.lbl_TimeStampUsername, "lbl_TimeStampUsername");
            this.lbl_TimeStampUsername.Name = "lbl_TimeStampUsername";
            this.localization.SetResourceKey(this.lbl_TimeStampUsername, "Label_TimeStampUsername");
            // 
            // txt_TimeStampUsername
            // 
            resources.ApplyResources(this.txt_TimeStampUsername, "txt_TimeStampUsername");
            this.txt_TimeStampUsername.Name = "txt_TimeStampUsername";
            this.txt_TimeStampUsername.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_TimeStampUsername_KeyPress);
            this.txt_TimeStampUsername.Validating += new System.ComponentModel.CancelEventHandler(this.txt_TimeStampUsername_Validating);
            // 
            // txt_TimeStampPassword
            // 
            resources.ApplyResources(this.txt_TimeStampPassword, "txt_TimeStampPassword");
            this.txt_TimeStampPassword.Name = "txt_TimeStampPassword";
            this.txt_TimeStampPassword.UseSystemPasswordChar = true;
            // 
            // lbl_TimeStampPassword
            // 
            resources.ApplyResources(this.lbl_TimeStampPassword, "lbl_TimeStampPassword");
            this.lbl_TimeStampPassword.Name = "lbl_TimeStampPassword";
            this.localization.SetResourceKey(this.lbl_TimeStampPassword, "Label_TimeStampPassword");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // TimeStampSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_TimeStampPassword);
            this.Controls.Add(this.txt_TimeStampPassword);
            this.Controls.Add(this.txt_TimeStampUsername);
            this.Controls.Add(this.lbl_TimeStampUsername);
            this.Controls.Add(this.txt_TimeStampAddress);
            this.Controls.Add(this.chk_TimeStampAuth);
            this.Controls.Add(this.lbl_TimeStampAddress);
            this.Name = "TimeStampSettings";
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbl_TimeStampAddress;
        private System.Windows.Forms.CheckBox chk_TimeStampAuth;
        private System.Windows.Forms.TextBox txt_TimeStampAddress;
        private System.Windows.Forms.Label lbl_TimeStampUsername;
        private System.Windows.Forms.TextBox txt_TimeStampUsername;
        private System.Windows.Forms.TextBox txt_TimeStampPassword;
        private System.Windows.Forms.Label lbl_TimeStampPassword;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
