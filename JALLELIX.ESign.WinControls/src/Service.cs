/*
 * Hosts the signing client inside the shell. The constructor reads the program's configuration and
 * its esign section, loads the transfer handlers and trusted certificates, and registers the
 * commands. It then builds the command bar items and the Load, Help, CheckUpdates and About
 * bindings, and merges in the extension's items last. MainForm shows BandItems, takes
 * CommandBindings as its own and runs Load once it is shown, which makes the registered band
 * manager create the FileViewer. Controls reach this instance again through ServiceContainer for
 * certificate stores, CMS loading, content and transfer handlers, licences and the
 * operation-number check.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Install;
using System.Drawing.Design;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.Services;
using System.Windows.Forms.Design.Behavior;
using System.Collections.Generic;
using JALLELIX;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.ESign.WinControls.Configuration;
using JALLELIX.ESign;
using JALLELIX.ESign.License;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using C = JALLELIX.Windows.Forms.Commands.CommandStore;

namespace JALLELIX.ESign.WinControls
{
    public class Service : IClientService
    {
        /// <summary>
        /// The executable's configuration, opened once. Settings this class writes (the operation
        /// number, a transfer handler's default flag) change only the in-memory section and reach
        /// the file only when this Configuration is saved.
        /// </summary>
        System.Configuration.Configuration configuration;
        ExtensionWrapper extension;
        /// <summary>
        /// Cached result of CanMakeCertificationAdminOp; once true, the operation-number dialog is
        /// not shown again for this instance.
        /// </summary>
        bool canMakeCertificationAdminOp;

        Section eSignSection;

        /// <summary>
        /// Trusted certificates from the section's certificate folder, at most one per subject DN
        /// (see LoadTrustedCertificates).
        /// </summary>
        X509CertificateCollectionStore trustedCertificates = new X509CertificateCollectionStore();
        /// <summary>
        /// Content controls keyed by lower-case file type or "*"; one control instance is shared by
        /// every type its handler element lists.
        /// </summary>
        Dictionary<string, Control> contentControls = new Dictionary<string, Control>();
        IFileTransferHandler defaultTransferHandler;
        /// <summary>
        /// Handlers in configuration order; DefaultTransferHandler relies on these positions.
        /// </summary>
        List<IFileTransferHandler> transferHandlers = new List<IFileTransferHandler>();

        /// <summary>
        /// Compared with HashingHelper.SHA1AsString of a self-signed chain certificate's public key
        /// data in the root check below.
        /// </summary>
        List<string> eGuvenRootCertificateKeys = new List<string>(new string[]
                                                                  {
                                                                      "YIjh1j2oIiRqDSHAGDPmFoJI2XQ=",
                                                                      "n+5Es5TV+pFPLtlVmgRW2y3E26U=",
                                                                      "nFkpsLWqp4IJ5LApayaTDGINLqA=",
                                                                      "lj2tGDo/2AKkuW0/9Qe5YJzcPwM="
                                                                  });

        /// <summary>
        /// Filled by GetLicenses; null until its first call.
        /// </summary>
        LicenseBag[] licenses;
        bool openedFromMoniker;

        public Service()
        {
            Installer.ApplicationName = Path.GetFileName(Application.ExecutablePath);

            configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The "as" cast yields null when the section is missing or of another type, and the
            // loads that follow dereference it, so the section must be configured.
            eSignSection = configuration.GetSection(Section.Name) as Section;

            // Handlers must be loaded before the band items are built, because the Send item is
            // added only when at least one handler loaded.
            LoadTransferHandlers();
            LoadTrustedCertificates();

            // Only these four commands are added to the store here; Open, Help, Contents,
            // CheckUpdates, About and Load are used below without being added by this class.
            C.AddCommand(Commands.Sign);
            C.AddCommand(Commands.Extract);
            C.AddCommand(Commands.Send);
            C.AddCommand(Commands.Settings);

            #region Command Bar Items
            // Add order is bar order: Open; Sign and Extract as a new group; Send when a handler
            // exists; Settings; Help as a drop-down holding Contents, CheckUpdates and About.
            bandItems = new CommandBarItemCollection();
            
            CommandBarItem item = new CommandBarItem(C.Open);
            bandItems.Add(item);

            CommandBarItem msiItem = new CommandBarItem(Commands.Sign);
            msiItem.BeginGroup = true;
            bandItems.Add(msiItem);

            CommandBarItem item2 = new CommandBarItem(Commands.Extract);
            bandItems.Add(item2);

            if (transferHandlers.Count > 0)
            {
                CommandBarItem item3 = new CommandBarItem(Commands.Send);
                bandItems.Add(item3);
            }

            CommandBarItem cbiSettings = new CommandBarItem(Commands.Settings);
            cbiSettings.BeginGroup = true;
            bandItems.Add(cbiSettings);

            CommandBarItem cbiHelp = new CommandBarItem(Commands.Help);
            cbiHelp.BeginGroup = true;
            bandItems.Add(cbiHelp);

            CommandBarItem cbi = new CommandBarItem(Commands.Contents);
            cbiHelp.Items.Add(cbi);

            CommandBarItem cbiCheck = new CommandBarItem(Commands.CheckUpdates);
            cbiCheck.BeginGroup = true;
            cbiHelp.Items.Add(cbiCheck);

            CommandBarItem cbiAbout = new CommandBarItem(Commands.About);
            cbiAbout.BeginGroup = true;
            cbiHelp.Items.Add(cbiAbout);
            #endregion

            // Load is what MainForm executes once it is shown. Program adds the form to
            // ServiceContainer before Application.Run, so the band manager lookup finds it.
            // Handled is set even when no band manager is registered.
            CommandBinding commandBinding1 = new CommandBinding(Commands.Load);
            commandBinding1.Execute +=
                delegate(ExecuteEventArgs args)
                {
                    IBandManagerService bandManager = ServiceContainer.Get<IBandManagerService>();
                    if (bandManager != null) 
                    {
                        bandManager.LoadBandItem(eSignSection.BindItemTitle, typeof (FileViewer).AssemblyQualifiedName);
                    }

                    args.Handled = true;
                };

            CommandBinding commandBinding2 = new CommandBinding(Commands.Help);
            // Help gets no Execute handler here; this binding only reports it as executable.
            commandBinding2.QueryState +=
                delegate(QueryStateEventArgs args)
                {
                    args.CanExecute = true;
                };

            // A manual, non-silent check. When an update is accepted, CheckVersion ends the
            // application; MainForm defers that exit while a control is loading.
            CommandBinding commandBinding3 = new CommandBinding(Commands.CheckUpdates);
            commandBinding3.Execute +=
                delegate(ExecuteEventArgs args)
                {
                    this.CheckVersion(false);
                    args.Handled = true;
                };

            CommandBinding commandBinding4 = new CommandBinding(Commands.About);
            commandBinding4.Execute +=
                delegate(ExecuteEventArgs args)
                {
                    using (AboutDialog dialog = new AboutDialog())
                    {
                        dialog.ShowInTaskbar = false;
                        dialog.ShowDialog();
                    }

                    args.Handled = true;
                };

            // MainForm returns this collection as its own CommandBindings.
            commandBindings = new CommandBindingCollection();
            commandBindings.Add(commandBinding1);
            commandBindings.Add(commandBinding2);
            commandBindings.Add(commandBinding3);
            commandBindings.Add(commandBinding4);

            // Created after the bindings and band items exist; its band items are merged into
            // bandItems.
            extension = new ExtensionWrapper(this);
            CommandBarItem.MergeCommandBarItems(extension.BandItems, bandItems);
        }

        public System.Configuration.Configuration Configuration
        {
            get 
            { 
                return configuration; 
            }
        }

        /// <summary>
        /// Reads applicationName from the section settings and falls back to "ESign" when it is
        /// missing or empty. The checker uses the licence service URL. When Check returns true, the
        /// downloaded file is started only if it exists and is not empty, and the application exits
        /// in either case.
        /// </summary>
        public void CheckVersion(bool silent)
        {
            string applicationName = eSignSection.Settings["applicationName"];
            if (string.IsNullOrEmpty(applicationName))
            {
                applicationName = "ESign";
            }

            VersionChecker checker = new VersionChecker(eSignSection.LicenseServiceUrl, applicationName);

            if (checker.Check(silent))
            {
                FileInfo file = new FileInfo(checker.DownloadedFile);
                if (file.Exists && file.Length > 0)
                {
                    System.Diagnostics.Process.Start(file.FullName);
                }

                Application.Exit();
            }
        }

        /// <summary>
        /// UsePKCS11 selects a Pkcs11Store, otherwise a WindowsStore. When
        /// LoadDefaultPKCS#11Libraries equals "true" in any case ("TRUE" counts; "yes" or a missing
        /// value does not), the probed default libraries are loaded. Each one that fails is written
        /// to the "eSign" event log as a warning and skipped, and a SecurityException from the log
        /// write is ignored. Otherwise the configured libraries are loaded, and the first failure
        /// propagates to the caller with the rest not loaded.
        /// </summary>
        public IX509CertificateStore CreateStore()
        {
            IX509CertificateStore store = null;
            if (eSignSection.UsePKCS11)
            {
                Pkcs11Store pkcs11Store = new Pkcs11Store();
                
                string loadDefaultLibraries = eSignSection.Settings["LoadDefaultPKCS#11Libraries"];
                if (!string.IsNullOrEmpty(loadDefaultLibraries) && loadDefaultLibraries.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    NameValueCollection libraries = LoadDefaultPKCS11Libraries();
                    foreach (string libName in libraries)
                    {
                        try
                        {
                            string libPath = libraries[libName];
                            pkcs11Store.LoadLibrary(libPath);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                System.Diagnostics.EventLog.WriteEntry("eSign", "PKCS11 Library load error occured while loading " + libName + " (" + libraries[libName] + ") Error: " + ex.ToString(), System.Diagnostics.EventLogEntryType.Warning);
                            }
                            catch (System.Security.SecurityException)
                            {
                            }
                        }
                    }
                }
                else
                {
                    foreach (string libName in eSignSection.PKCS11Libraries.Keys)
                    {
                        string libPath = eSignSection.PKCS11Libraries[libName];
                        pkcs11Store.LoadLibrary(libPath);
                    }
                }

                store = pkcs11Store;
            }
            else
            {
                store = new WindowsStore();
            }

            return store;
        }

        /// <summary>
        /// tokensNames and tokenFileNames are parallel arrays. Index i pairs a display name with a
        /// file name, and the pair is added only when that file exists in the system directory. The
        /// bare file name is stored as the value, not the full path. A fixed absolute path is then
        /// added when that file exists. With nothing found, the collection is empty.
        /// </summary>
        public NameValueCollection LoadDefaultPKCS11Libraries()
        {
            NameValueCollection libs = new NameValueCollection();

            string[] tokensNames = new string[] { "E-Güven eToken" };
            string[] tokenFileNames = new string[] { "eTPKCS11.dll" };

            for (int i = 0; i < tokenFileNames.Length; i++)
            {
                string fileName = tokenFileNames[i];
                if (System.IO.File.Exists(System.IO.Path.Combine(Environment.SystemDirectory, fileName)))
                {
                    string tokenName = tokensNames[i];
                    libs.Add(tokenName, fileName);
                }
            }

            bool done = false;
            if (!done)
            {
                string gemsafeLibFile = @"C:\Program Files\Gemplus\GemSafe Libraries\BIN\gclib.dll";
                if (System.IO.File.Exists(gemsafeLibFile))
                {
                    libs.Add("Gemplus", gemsafeLibFile);
                }
            }

            return libs;
        }

        /// <summary>
        /// Returns null when the dialog is not confirmed with OK, so callers must treat null as a
        /// cancelled PIN entry.
        /// </summary>
        internal SecureString GetPIN(IWin32Window owner)
        {
            SecureString pin = null;

            using (PinDialog dialog = new PinDialog())
            {
                if (dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    pin = dialog.Pin;
                }
            }

            return pin;
        }

        public X509CertificateCollectionStore TrustedCertificates 
        {
            get { return trustedCertificates; }
        }

        /// <summary>
        /// A missing or empty path loads nothing. Each file in the folder is parsed as a
        /// certificate, and files that fail are skipped silently. A certificate is added only when
        /// no certificate with the same subject DN is present yet, so of two files for one subject,
        /// the one Directory.GetFiles lists first wins.
        /// </summary>
        void LoadTrustedCertificates()
        {
            string path = eSignSection.GetCertificatePath();
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                // One selector is reused for every file, with only Subject set before each
                // GetMatches.
                X509CertStoreSelector selector = new X509CertStoreSelector();

                foreach (string fileName in Directory.GetFiles(path))
                {
                    try
                    {
                        X509Certificate certficate = new X509Certificate(File.ReadAllBytes(fileName));
                        selector.Subject = certficate.SubjectDN;

                        System.Collections.Generic.IList<X509Certificate> matches = trustedCertificates.GetMatches(selector);
                        if (matches.Count == 0)
                        {
                            trustedCertificates.Add(certficate);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reads the whole CMS file and loads the signature store from the same certificate folder
        /// as the trusted certificates. On a CMSException an error message is shown and null is
        /// returned, so callers must check for null. IO errors from reading the file propagate.
        /// </summary>
        public SignedData LoadSignedData(Control owner, string cmsFilename)
        {
            owner.Cursor = Cursors.WaitCursor;
            byte[] encodedCms = File.ReadAllBytes(cmsFilename);

            SignedData signedData = new SignedData();

            signedData.Store.Load(eSignSection.GetCertificatePath());

            // When SignedData raises ContentLoad, the user is asked whether to choose the data
            // file. Only on Yes and a chosen file are its bytes put into args.Data; otherwise Data
            // is left as it was.
            signedData.ContentLoad += 
                delegate(object sender, ContentLoadEventArgs args) 
                {
                    if (MessageWindow.ShowLocalized(owner, "Confirm_", "SetDataSource", "SetDataSource_Title", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        using (OpenFileDialog dialog = new OpenFileDialog())
                        {
                            dialog.Multiselect = false;
                            if (dialog.ShowDialog(owner) == DialogResult.OK)
                            {
                                args.Data = File.ReadAllBytes(dialog.FileName);
                            }
                        }
                    }
                };

            try
            {
                signedData.LoadCms(encodedCms, new string[] { TrackAttribute.OID });
            }
            catch (JALLELIX.Security.Cryptography.CMSException)
            {
                MessageWindow.ShowLocalized(owner, "Error_", "InvalidCmsFormat", "InvalidCmsFormat_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                signedData = null;
            }

            owner.Cursor = Cursors.Default;

            return signedData;
        }

        /// <summary>
        /// Copies in 8000-byte chunks until Read returns 0; neither stream is flushed or closed.
        /// For 20,000 bytes the reads return 8000, 8000, 4000, then 0.
        /// </summary>
        internal void CopyStream(Stream source, Stream target)
        {
            int read = 8000;
            byte[] buffer = new byte[read];

            int count;
            while ((count = source.Read(buffer, 0, read)) > 0)
            {
                target.Write(buffer, 0, count);
            }
        }

        internal ExtensionWrapper Extension 
        {
            get { return extension; }
        }

        /// <summary>
        /// Until a number has been accepted, each call loads the stored OperationNumber into
        /// Numerator, when the setting is present, and asks for a number. On OK, Numerator's state
        /// is written back to the OperationNumber setting and the result is cached. On cancel,
        /// false is returned and the next call asks again.
        /// </summary>
        internal bool CanMakeCertificationAdminOp(IWin32Window owner)
        {
            if (!canMakeCertificationAdminOp)
            {
                string operationNumber = eSignSection.Settings["OperationNumber"];
                if (!string.IsNullOrEmpty(operationNumber))
                {
                    JALLELIX.ESign.License.Numerator.LoadSettings(operationNumber);
                }

                IResourceService resources = ServiceContainer.Get<IResourceService>();

                InputDialog dialog = new InputDialog();
                dialog.Text = resources.GetString("Caption_", "OperationNumber");
                dialog.InputEntryDescription = resources.GetString("EntryDescription_", "OperationNumber");

                dialog.ValidateInput +=
                    delegate(object sender, JALLELIX.Windows.Forms.ErrorEventArgs args)
                    {
                        // The entry is rejected with a message when it is blank after trimming. It
                        // is also rejected when it is longer than 29 characters, does not parse as
                        // a double in the current culture, or Numerator.ValidateNumber refuses it.
                        // Cancel keeps the dialog open.
                        double number = 0;
                        if (dialog.InputEntry.Trim().Length == 0)
                        {
                            args.Cancel = true;
                            args.ErrorMessage = resources.GetString("Error_", "OperationNumberNotSpecified");
                        }
                        else if (dialog.InputEntry.Length > 29 || !double.TryParse(dialog.InputEntry, out number) || !JALLELIX.ESign.License.Numerator.ValidateNumber(number))
                        {
                            args.Cancel = true;
                            args.ErrorMessage = resources.GetString("Error_", "InvalidOperationNumber");
                        }
                    };

                if (dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    operationNumber = JALLELIX.ESign.License.Numerator.SaveSettings();
                    eSignSection.Settings["OperationNumber"] = operationNumber;
                    canMakeCertificationAdminOp = true;
                }
            }

            return canMakeCertificationAdminOp;
        }

        /// <summary>
        /// A cached "*" control wins over any file type. Otherwise the type is lower-cased and
        /// looked up in the cache, then in the configured elements in order. A null or empty type
        /// returns null unless "*" is cached.
        /// </summary>
        public Control GetContentHandler(string fileType)
        {
            Control content = null;

            if (contentControls.TryGetValue("*", out content))
            {
                return content;
            }

            if (!string.IsNullOrEmpty(fileType))
            {
                fileType = fileType.ToLowerInvariant();

                if (!contentControls.TryGetValue(fileType, out content))
                {
                    // The first element whose FileTypes lists the type or "*" and whose
                    // ControlType resolves to an IFileContentHandler is used. If that handler is
                    // not a Control, the search stops and null is returned. For example, an
                    // element "pdf;xml;*" matched by "PDF" caches one control under "pdf", "xml"
                    // and "*", so every later request returns it.
                    foreach (FileContentHandlerElement element in eSignSection.ContentHandlers)
                    {
                        List<string> fileTypes = new List<string>(element.FileTypes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                        if (fileTypes.Contains("*") || fileTypes.Contains(fileType))
                        {                        
                            Type type = Type.GetType(element.ControlType);
                            if (type != null)
                            {
                                IFileContentHandler handler = Activator.CreateInstance(type) as IFileContentHandler;
                                if (handler != null)
                                {
                                    content = handler as Control;
                                    if (content == null)
                                    {
                                        break;
                                    }

                                    content.Dock = DockStyle.Fill;

                                    foreach (string key in fileTypes)
                                    {
                                        if (!contentControls.ContainsKey(key))
                                        {
                                            contentControls.Add(key.ToLowerInvariant(), content);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Each element's type is created through its parameterless constructor. Types that do not
        /// resolve, throw, or are not IFileTransferHandler are skipped silently. The last loaded
        /// element marked IsDefault becomes the default; when none is marked, the first loaded
        /// handler is. For example, with three handlers and only the second marked, the second is
        /// the default; with none marked, the first is.
        /// </summary>
        void LoadTransferHandlers()
        {
            foreach (FileTransferHandlerElement element in eSignSection.TransferHandlers)
            {
                try
                {
                    Type type = Type.GetType(element.Type);
                    if (type != null)
                    {
                        IFileTransferHandler handler = null;

                        handler = Activator.CreateInstance(type) as IFileTransferHandler;
                        if (handler != null)
                        {
                            transferHandlers.Add(handler);
                            if (element.IsDefault)
                            {
                                defaultTransferHandler = handler;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (defaultTransferHandler == null && transferHandlers.Count > 0)
            {
                defaultTransferHandler = transferHandlers[0];
            }
        }

        public IEnumerable<IFileTransferHandler> TransferHandlers 
        {
            get { return transferHandlers; }
        }

        public IFileTransferHandler DefaultTransferHandler 
        {
            get 
            { 
                return defaultTransferHandler; 
            }
            // The handler's position in transferHandlers is used as the index of its element in
            // the section's TransferHandlers. The old default's element loses IsDefault before the
            // new one's element gains it. A value not in the list leaves defaultTransferHandler
            // unchanged.
            set
            {
                if (defaultTransferHandler != value)
                {
                    if (defaultTransferHandler != null)
                    {
                        int index = transferHandlers.IndexOf(defaultTransferHandler);
                        FileTransferHandlerElement element = eSignSection.TransferHandlers[index];
                        element.IsDefault = false;
                    }

                    int newIndex = transferHandlers.IndexOf(value);
                    if (newIndex != -1)
                    {
                        FileTransferHandlerElement element = eSignSection.TransferHandlers[newIndex];
                        if (element != null)
                        {
                            element.IsDefault = true;
                            defaultTransferHandler = value;
                        }
                    }
                }
            }
        }

        public Section ESignSection 
        {
            get { return eSignSection; }
        }

        /// <summary>
        /// Builds the chain of the certificate from the trusted certificates and returns true when
        /// any self-signed certificate in it has a public key whose hash is in the listed root
        /// keys. Any exception, such as a chain that cannot be built, gives false.
        /// </summary>
        public bool IsEGüvenCertificate(X509Certificate certificate)
        {
            try
            {
                X509CertificateCollectionStore chain = X509StoreUtil.BuildChain(TrustedCertificates, certificate);
                foreach (X509Certificate parent in chain)
                {
                    if (parent.IsSelfSigned)
                    {
                        string certKey = HashingHelper.SHA1AsString(parent.PublicKey.PublicKeyData.GetBytes());
                        if (eGuvenRootCertificateKeys.Contains(certKey))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Reads the .lic files of the program's base directory, not an object's LicenseFolder. It
        /// keeps every file that verifies through ValidateLicense whatever its serial number or
        /// dates, skips files that fail, and sets Tag to the file path for DeleteLicenses. Without
        /// refresh, the cached array from the first call is returned.
        /// </summary>
        public LicenseBag[] GetLicenses(bool refresh)
        {
            if (licenses == null || refresh)
            {
                List<LicenseBag> list = new List<LicenseBag>();
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.lic"))
                {
                    try
                    {
                        LicenseBag license = null;

                        byte[] data = File.ReadAllBytes(file);

                        JALLELIX.ESign.License.LicenseProvider.ValidateLicense(AppDomain.CurrentDomain.BaseDirectory, data, out license);
                        license.Tag = file;

                        list.Add(license);
                    }
                    catch
                    {
                    }
                }

                licenses = list.ToArray();
            }

            return licenses;
        }

        /// <summary>
        /// The licences are enumerated twice, for the confirmation list of subjects and for the
        /// deletions, so the sequence must be re-enumerable. Each Tag path is deleted with errors
        /// ignored, and true is returned after confirmation whether or not the files were removed.
        /// The GetLicenses cache is not cleared here; call GetLicenses(true) to read the folder
        /// again.
        /// </summary>
        public bool DeleteLicenses(IWin32Window owner, IEnumerable<LicenseBag> licenses)
        {
            List<string> subjects = new List<string>();
            foreach (LicenseBag license in licenses)
            {
                subjects.Add(license.Subject);
            }

            if (MessageWindow.ConfirmDelete(owner, subjects.ToArray()) == DialogResult.Yes)
            {
                foreach (LicenseBag license in licenses)
                {
                    string fileName = license.Tag as string;
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// File.CreateText creates or replaces "log.dat" relative to the current directory; any
        /// error is ignored.
        /// </summary>
        public void WriteLog(string functionName, string logDescription)
        {
            try
            {
                using (StreamWriter writer = File.CreateText("log.dat"))
                {
                    writer.WriteLine(string.Format("({0}) {1} : {2}", DateTime.Now.ToString("dd.MM.yyyy hh:mm:ss"), functionName, logDescription));
                }
            }
            catch
            {
            }
        }

        public bool OpenedFromMoniker
        {
            get { return openedFromMoniker; }
            set { openedFromMoniker = value; }
        }

        #region Implementation of IService

        /// <summary>
        /// Both are filled by the constructor and returned as they are by BandItems and
        /// CommandBindings.
        /// </summary>
        CommandBarItemCollection bandItems;
        CommandBindingCollection commandBindings;

        public IEnumerable<CommandBarItem> BandItems
        {
            get { return bandItems; }
        }

        public CommandBindingCollection CommandBindings
        {
            get { return commandBindings; }
        }

        public bool RequiresLogOn
        {
            get { return false; }
        }

        /// <summary>
        /// Always false; the setter ignores the value.
        /// </summary>
        public bool Advanced
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        #endregion

        #region Implementation of IHomePageExtension

        /// <summary>
        /// Returns null, so callers must accept a null sequence.
        /// </summary>
        public IEnumerable<CommandBarItem> HomePageItems
        {
            get { return null; }
        }

        #endregion
    }
}
