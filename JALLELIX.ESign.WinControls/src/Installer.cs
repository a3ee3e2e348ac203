/*
 * An installer component run through the .NET installer tools that registers shell integration in
 * HKEY_CLASSES_ROOT. Install adds a Sign verb for every file type, a .cms file type with an icon
 * and Open and Sign verbs, and a "sign" URL protocol. It records in the saved state which of these
 * it did, so Uninstall removes only those. The optional appName and language context parameters
 * choose the executable name and the culture of the menu texts. Explorer is told about association
 * changes so icons refresh.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Globalization;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;

namespace JALLELIX.ESign.WinControls
{
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        /// <summary>
        /// The values are only compared with ==, so the Flags attribute plays no part here.
        /// </summary>
        [Flags]
        public enum SetupType
        {
            Install,
            Uninstall
        }

        /// <summary>
        /// Static, so an appName parameter keeps its effect for the rest of the process.
        /// </summary>
        internal static string ApplicationName = "JALLELIX.Client.exe";

        ResourceManager resourceManager;
        /// <summary>
        /// Stays null when no language is given; the resource lookups then use the current UI
        /// culture.
        /// </summary>
        CultureInfo culture;

        public Installer()
        {
            resourceManager = new ResourceManager("JALLELIX.ESign.WinControls.resources", Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Saved-state key; its presence alone makes Uninstall remove the protocol key.
        /// </summary>
        private const string STATE_REG = "registry";

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            // Context parameters come from command-line arguments such as /appName=value.
            if (Context.Parameters.ContainsKey("appName"))
            {
                ApplicationName = Context.Parameters["appName"];
            }

            if (Context.Parameters.ContainsKey("language"))
            {
                string language = Context.Parameters["language"];
                if (string.IsNullOrEmpty(language) == false)
                {
                    culture = new CultureInfo(language);
                }
            }

            // State is recorded only on success, so Uninstall never undoes a step that was
            // skipped.
            if (RegisterIcons(SetupType.Install))
            {
                stateSaver.Add(STATE_ICONS, true);
            }

            if (RegisterMoniker(SetupType.Install))
            {
                stateSaver.Add(STATE_REG, true);
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            // The icons entry must also hold true before the file type and verbs are removed.
            if (savedState.Contains(STATE_ICONS))
            {
                bool state = (bool)savedState[STATE_ICONS];
                if (state)
                {
                    RegisterIcons(SetupType.Uninstall);
                }
            }

            if(savedState.Contains(STATE_REG))
            {
                RegisterMoniker(SetupType.Uninstall);
            }
        }

        public bool RegisterMoniker(SetupType type)
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            RegistryKey root = Registry.ClassesRoot;

            if (type == SetupType.Install)
            {
                // An existing "sign" key is left untouched and false is returned, so no state is
                // recorded and Uninstall will not delete that key.
                if (root.OpenSubKey("sign") == null)
                {
                    // Create the sign
                    // Sign protocol key
                    string appPath = Path.Combine(folder, ApplicationName);
                    RegistryKey sign = root.CreateSubKey("sign");
                    sign.SetValue("", "URL:MailTo Protocol");
                    sign.SetValue("EditFlags", new byte[] { 0x02, 0x00, 0x00, 0x00 }, RegistryValueKind.Binary);
                    // An empty "URL Protocol" value is what marks the key as a URL protocol
                    // handler.
                    sign.SetValue("URL Protocol", "");
                    sign.Close();

                    sign = root.CreateSubKey(@"sign\DefaultIcon");
                    // ",0" picks the first icon inside the executable.
                    sign.SetValue("", string.Format("\"{0}\",0", appPath));
                    sign = root.CreateSubKey(@"sign\shell\open\command");
                    // The path is quoted, like DefaultIcon, so a folder with spaces keeps the
                    // command line whole.
                    sign.SetValue("", "\"" + appPath + "\" -moniker \"%1\"");
                    sign.Close();
                    return true;
                }
            }
            else if (type == SetupType.Uninstall)
            {
                // Removal failures are swallowed and true is returned in every case.
                try
                {
                    if (root.OpenSubKey("sign") != null)
                    {
                        root.DeleteSubKeyTree("sign");
                    }
                }
                catch { }
                return true;
            }
            // Reached when the protocol key already existed.
            return false;
        }

        private const string STATE_ICONS = "icons";

        private const uint SHCNF_IDLIST = 0x0000;   // LPITEMIDLIST
        private const uint SHCNF_FLUSHNOWAIT = 0x2000;   // OR this with flags to prevent blocking

        [DllImport("shell32.dll")]
        static extern void SHChangeNotify(
                                          uint wEventId,
                                          uint uFlags,
                                          IntPtr dwItem1,
                                          IntPtr dwItem2);

        const uint SHCNE_ASSOCCHANGED = 0x08000000;

        /// <summary>
        /// Registers or removes the Sign verb for all files and the .cms type; the icon file is
        /// deleted first on both paths, and Install writes it again from resources.
        /// </summary>
        public bool RegisterIcons(SetupType type)
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string cmsIcon = Path.Combine(folder, "cms.ico");
            if (File.Exists(cmsIcon))
            {
                File.Delete(cmsIcon);
            }
            RegistryKey root = Registry.ClassesRoot;

            if (type == SetupType.Install)
            {
                string appPath = Path.Combine(folder, ApplicationName);
                // Without the executable nothing is registered and false is returned, so no icons
                // state is saved.
                if (File.Exists(appPath))
                {
                    // The "*" key applies the verb to every file type; %1 becomes the selected
                    // file's path.
                    RegistryKey appId = root.CreateSubKey(@"*\shell\Sign");
                    appId.SetValue("", resourceManager.GetString("Command_SignWithEBIMZA", culture));
                    appId.Close();
                    appId = root.CreateSubKey(@"*\shell\Sign\command");
                    appId.SetValue("", "\"" + appPath + "\" -sign \"%1\"");
                    appId.Close();

                    // .cms points at the DigitallySignedFile type, whose name, icon and verbs
                    // follow.
                    appId = root.CreateSubKey(".cms");
                    appId.SetValue("", "DigitallySignedFile");
                    appId.Close();

                    appId = root.CreateSubKey("DigitallySignedFile");
                    appId.SetValue("", resourceManager.GetString("Reg_DigitallySignedFile", culture));
                    appId.Close();

                    // The icon is written and referenced only when the resource exists; otherwise
                    // the type has no DefaultIcon.
                    System.Drawing.Icon icon = (System.Drawing.Icon)resourceManager.GetObject("cms");
                    if (icon != null)
                    {
                        using (Stream stream = new FileStream(cmsIcon, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            icon.Save(stream);
                            icon.Dispose();
                        }

                        appId = root.CreateSubKey(@"DigitallySignedFile\DefaultIcon");
                        appId.SetValue("", cmsIcon);
                        appId.Close();
                        // SHCNE_ASSOCCHANGED makes Explorer reload associations and icons;
                        // FLUSHNOWAIT keeps the call from blocking.
                        SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSHNOWAIT, IntPtr.Zero, IntPtr.Zero);                        
                    }

                    appId = root.CreateSubKey(@"DigitallySignedFile\shell\Open");
                    appId.SetValue("", resourceManager.GetString("Command_Open", culture));
                    appId.Close();
                    appId = root.CreateSubKey(@"DigitallySignedFile\shell\Open\Command");
                    appId.SetValue("", "\"" + appPath + "\" -open \"%1\"");
                    appId.Close();

                    appId = root.CreateSubKey(@"DigitallySignedFile\shell\Sign");
                    appId.SetValue("", resourceManager.GetString("Command_SignWithEBIMZA", culture));
                    appId.Close();
                    appId = root.CreateSubKey(@"DigitallySignedFile\shell\Sign\Command");
                    appId.SetValue("", "\"" + appPath + "\" -sign \"%1\"");
                    appId.Close();
                }
                else
                {
                    return false;
                }

                return true;
            }
            else if (type == SetupType.Uninstall)
            {
                try
                {
                    if (root.OpenSubKey(@"*\shell\Sign") != null)
                    {
                        root.DeleteSubKeyTree(@"*\shell\Sign");
                    }
                }
                catch { }

                try
                {
                    // The DigitallySignedFile type is removed only when .cms exists; if deleting
                    // .cms throws, the type key is left in place.
                    if (root.OpenSubKey(".cms") != null)
                    {
                        root.DeleteSubKeyTree(".cms");
                        root.DeleteSubKeyTree("DigitallySignedFile");

                        SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSHNOWAIT, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                catch { }

                return true;
            }
            // Only reached for a value that is neither Install nor Uninstall.
            return false;
        }
    }
}
