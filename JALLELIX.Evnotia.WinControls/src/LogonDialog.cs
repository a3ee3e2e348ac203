using System;
using System.ComponentModel;
using JALLELIX.Windows.Forms;
namespace JALLELIX.Evnotia.WinControls
{
    /// <summary>
    /// Asks for the server, the user name and the password through a <see cref="UserLogon"/>.
    /// OK stays refused until the logon's Authenticate handler accepts them; the edits are then
    /// written back into the section.
    /// </summary>
    public class LogonDialog : DialogBase
    {
        private UserLogon logon;

        public LogonDialog()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Read-only; the dialog creates and owns the panel. Hook its Authenticate handler and
        /// give it the section before showing.
        /// </summary>
        public UserLogon Logon
        {
            get { return logon; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            logon.Focus();
        }

        protected override void OnValidateOk(CancelEventArgs args)
        {
            base.OnValidateOk(args);
            logon.ValidateProperties(args);
        }

        protected override void OnOkClick()
        {
            logon.UpdateProperties();
            base.OnOkClick();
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
            this.logon = new JALLELIX.Evnotia.WinControls.UserLogon();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(256, 183);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            // 
            // ButtonCancel
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(337, 183);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            // 
            // logon
            // 
            this.logon.Location = new System.Drawing.Point(0, 0);
            this.logon.Name = "logon";
            this.logon.Size = new System.Drawing.Size(418, 174);
            this.logon.TabIndex = 2;
            // 
            // LogonDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 216);
            this.Controls.Add(this.logon);
            this.IconResourceKey = "evnotia";
            this.Name = "LogonDialog";
            this.localization.SetResourceKey(this, "DialogCaption_Logon");
            this.Text = "Evnotia";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.logon, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
