/*
 * Settings control that edits the temporary folder path and the log-moniker flag held in
 * Service.ESignSection. OnLoad fills both controls from that section and saves a snapshot of them
 * as a string. HasChanged compares that snapshot with the current one, and UpdateSettings writes
 * the controls back. An empty path keeps the checkbox disabled.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    public partial class TempFolderSettings : UserControlBase
    {
        string initializedValue;

        public TempFolderSettings()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Initialize();
        }

        private void Initialize()
        {
            if (Resources == null)
            {
                //Fail quietly.
                return;
            }

            txt_TempFolder.Text = Service.ESignSection.TempFolder;
            chkLogMoniker.Checked = Service.ESignSection.LogMoniker;

            if (string.IsNullOrEmpty(txt_TempFolder.Text))
            {
                chkLogMoniker.Enabled = false;
            }

            // The snapshot is taken only after both controls are filled. If Resources was null it
            // stays null, and HasChanged then reports false.
            initializedValue = GenerateValue();
        }

        public bool HasChanged
        {
            get
            {
                //To bypass the problem onload, came up with this..
                if (initializedValue == null)
                {
                    return false;
                }
                else
                {
                    return (initializedValue != GenerateValue());
                }
            }
        }

        public bool InvalidSettings
        {
            get
            {
                // An empty path counts as valid, so clearing the settings is allowed. Otherwise
                // the folder must already exist.
                if (string.IsNullOrEmpty(txt_TempFolder.Text))
                {
                    return false; //nothing is set, or the user wants to clear the settings
                }
                else
                {
                    if (Directory.Exists(txt_TempFolder.Text))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        public void UpdateSettings()
        {
            Service.ESignSection.TempFolder = txt_TempFolder.Text;
            Service.ESignSection.LogMoniker = chkLogMoniker.Checked;
        }

        private void txt_TempFolder_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txt_TempFolder.Text))
            {
                chkLogMoniker.Enabled = false;
                // Clearing the path also unchecks the box, so an empty path is never saved with
                // logging on.
                chkLogMoniker.Checked = false;
            }
            else
            {
                chkLogMoniker.Enabled = true;
            }
        }

        private string GenerateValue()
        {
            // Puts the checkbox state as a leading digit before the path. For example, checked
            // with C:\Temp gives "1C:\Temp", so changing either field changes the string.
            return string.Format("{0}{1}", chkLogMoniker.Checked ? 1 : 0, txt_TempFolder.Text);
        }

        public bool NeedsRestart
        {
            get
            {
                return HasChanged;
            }
        }
    }
}
