/*
 * A settings panel for language, automatic updates, Base64 output, file association and root
 * certificates. On load it fills the language list from a fixed culture list and reads the other
 * values from the ESign configuration section and from the installer's state file. It then stores
 * a compact snapshot of the control states. HasChanged compares that snapshot with the current
 * states. Callers run ValidateSettings before UpdateSettings, which writes the values back,
 * replaces the certificate files and runs the installer to add or remove the file association.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using System.Configuration.Install;
using System.Reflection;
using JALLELIX.Security.Cryptography;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    public partial class GeneralSettings : UserControlBase
    {
        /// <summary>
        /// The combo box rows follow this list's order, so a combo index is turned back into a
        /// culture name with this list.
        /// </summary>
        private List<string> languages = new List<string>(new string[] { "tr-TR", "en-US" });

        public GeneralSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picks the help page from the focused control; every other case, including focus on other
        /// controls, falls back to the language page.
        /// </summary>
        public override string HelpPage
        {
            get
            {
                if (cmb_Language.Focused)
                {
                    return "HowToDoLanguageSettings.html";
                }
                else if (chk_AutoUpdate.Focused)
                {
                    return "HowToDoAutomaticVersionUpdate.html";
                }
                else
                {
                    return "HowToDoLanguageSettings.html";
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Initialize();
        }

        /// <summary>
        /// Stays null until Initialize runs with Resources present, so HasChanged reports false
        /// before then.
        /// </summary>
        private string initializedValue;

        private void Initialize()
        {
            if (Resources != null)
            {
                cmb_Language.Items.Clear();
                foreach (string culture in languages)
                {
                    cmb_Language.Items.Add(Resources.GetString("Language_", culture));
                }

                // A culture missing from the list gives -1, which leaves nothing selected;
                // ValidateSettings then reports it.
                cmb_Language.SelectedIndex = languages.IndexOf(Resources.CurrentCulture.Name);
                chk_AutoUpdate.Checked = Service.ESignSection.AutoCheckUpdates;
                chk_Base64Output.Checked = Service.ESignSection.Base64Output;
                rootCertificates.CertificatesPath = Service.ESignSection.GetCertificatePath();
                // The installer's .InstallState file next to the assembly marks the association as
                // installed, so the checkbox mirrors whether it exists.
                string stateFile = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, "InstallState");
                chk_AssociateExt.Checked = File.Exists(stateFile);
                initializedValue = GenerateValue();
            }
        }

        /// <summary>
        /// Digits are concatenated: language index 1, auto update on, no association, certificates
        /// unchanged and Base64 on give "11001".
        /// </summary>
        private string GenerateValue()
        {
            return string.Format("{0}{1}{2}{3}{4}", 
                cmb_Language.SelectedIndex, 
                chk_AutoUpdate.Checked ? 1 : 0,
                chk_AssociateExt.Checked ? 1 : 0,
                rootCertificates.HasChanged ? 1 : 0,
                chk_Base64Output.Checked ? 1 : 0);
        }

        public bool HasChanged
        {
            get
            {
                if (initializedValue == null)
                {
                    return false;
                }

                return initializedValue != GenerateValue();
            }
        }

        public bool NeedsRestart
        {
            get
            {
                return HasChanged;
            }
        }

        /// <summary>
        /// Only the language choice is checked; on failure the user sees a message and focus moves
        /// to the combo box.
        /// </summary>
        public bool ValidateSettings()
        {
            bool result = true;
            if (cmb_Language.SelectedIndex == -1)
            {
                MessageWindow.ShowLocalized(this, "Error_", "LanguageNotSet", "LanguageNotSet_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = false;
                cmb_Language.Focus();
            }

            return result;
        }

        public void UpdateSettings()
        {
            // Needs a selected language, since index -1 would throw on the list lookup;
            // ValidateSettings guards this.
            ConfigurationSection section = Service.Configuration.GetSection("resources");
            section.ElementInformation.Properties["language"].Value = languages[cmb_Language.SelectedIndex];
            Service.ESignSection.AutoCheckUpdates = chk_AutoUpdate.Checked;
            Service.ESignSection.Base64Output = chk_Base64Output.Checked;

            // Every file in the certificate folder is deleted, with per-file failures ignored,
            // before the current set is saved there.
            if (rootCertificates.HasChanged)
            {
                string path = Service.ESignSection.GetCertificatePath();
                foreach (string file in Directory.GetFiles(path))
                {
                    try { File.Delete(file); }
                    catch(Exception) { }
                }
                rootCertificates.Save(path);
            }

            string stateFile = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, "InstallState");
            // The installer runs only when the state file disagrees with the checkbox, so repeated
            // saves do not reinstall or uninstall.
            if (chk_AssociateExt.Checked == true)
            {
                if (File.Exists(stateFile) == false)
                {
                    // The /Language argument reaches Installer.Install as its "language" context
                    // parameter and picks the culture for the menu texts.
                    ManagedInstallerClass.InstallHelper(new string[] { 
                    "/Language=" + languages[cmb_Language.SelectedIndex],
                    Assembly.GetExecutingAssembly().Location});
                }
            }
            else
            {
                if (File.Exists(stateFile))
                {
                    ManagedInstallerClass.InstallHelper(new string[] {
                        "/u",
                        Assembly.GetExecutingAssembly().Location});
                }
            }
        }
    }
}
