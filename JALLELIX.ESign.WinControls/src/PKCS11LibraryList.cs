/*
 * Shows and edits the configured set of PKCS#11 libraries, each held as a name and a library path
 * in an Item. Load fills the items either from the default library set, when the
 * LoadDefaultPKCS#11Libraries setting parses as true, or from the configured name/library pairs.
 * RefreshData then loads every library into the shared store, fills each item's Description with
 * its token names and rebinds the list. Command bindings route Open, New, Delete and LoadDefault
 * to dialogs that inspect certificates, add or remove entries, and update the hasDefaultValues and
 * hasChanged flags. Save writes back according to the state that Load and these commands leave
 * behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.ComponentModel;

using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

using JALLELIX;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using MergeAction = JALLELIX.Windows.Forms.Commands.MergeAction;

namespace JALLELIX.ESign.WinControls
{
    internal class PKCS11LibraryList : ListView<PKCS11LibraryList.Item>
    {
        /// <summary>
        /// Shared by every RefreshData call, which clears it and reloads all item libraries into
        /// it; OpenLibrary uses its own separate store instead.
        /// </summary>
        Pkcs11Store store = new Pkcs11Store();
        List<Item> items = new List<Item>();

        /// <summary>
        /// True while the items come from the default set; written by TryParse in Load and cleared
        /// by any successful add or delete. It disables the LoadDefault command and makes Save skip
        /// writing the items.
        /// </summary>
        private bool hasDefaultValues;
        /// <summary>
        /// Set by a successful add or delete and never reset in this class, so it stays true
        /// through later Loads.
        /// </summary>
        private bool hasChanged;

        protected override void OnInitializeCommands()
        {
            CommandBinding openBinding = new CommandBinding(CommandStore.Open);
            openBinding.QueryState += delegate (QueryStateEventArgs args)
            {
                // Open is enabled only for a selected row whose Description is non-empty, which
                // means RefreshData found at least one token for that library.
                if (SelectedItems.Count > 0)
                {
                    args.CanExecute = !string.IsNullOrEmpty(Selection[0].Description);
                }
                else
                {
                    args.CanExecute = false;
                }
            };
            openBinding.Execute += delegate (ExecuteEventArgs args)
            {
                OpenLibrary();
                args.Handled = true;
            };

            CommandBinding newBinding = new CommandBinding(CommandStore.New);
            newBinding.Execute += delegate (ExecuteEventArgs args)
            {
                NewLibrary();
                args.Handled = true;
            };

            CommandBinding deleteBinding = new CommandBinding(CommandStore.Delete);
            deleteBinding.Execute += delegate (ExecuteEventArgs args)
            {
                DeleteLibrary();
                args.Handled = true;
            };

            CommandBinding loadDefaultBinding = new CommandBinding(Commands.LoadDefault);
            loadDefaultBinding.QueryState += delegate (QueryStateEventArgs args)
            {
                // LoadDefault is disabled while the defaults are already shown.
                args.CanExecute = !this.hasDefaultValues;
            };
            loadDefaultBinding.Execute += delegate (ExecuteEventArgs args)
            {
                LoadDefault();
                args.Handled = true;
            };

            CommandBindings.Add(openBinding);
            CommandBindings.Add(newBinding);
            CommandBindings.Add(deleteBinding);
            CommandBindings.Add(loadDefaultBinding);

            // Open and Delete are merged with true and New and LoadDefault with false; New and
            // LoadDefault are inserted at positions 0 and 1.
            CommandBarItem openBarItem = new CommandBarItem(CommandStore.Open);
            CommandBarItem deleteBarItem = new CommandBarItem(CommandStore.Delete);
            deleteBarItem.BeginGroup = true;

            CommandBarItem newBarItem = new CommandBarItem(CommandStore.New);
            newBarItem.MergeAction = MergeAction.Insert;
            newBarItem.MergeIndex = 0;

            CommandBarItem loadDefaultBarItem = new CommandBarItem(Commands.LoadDefault);
            loadDefaultBarItem.MergeAction = MergeAction.Insert;
            loadDefaultBarItem.MergeIndex = 1;
            loadDefaultBarItem.BeginGroup = true;

            MergeCommandBarItems(true, new CommandBarItem[] { openBarItem, deleteBarItem });
            MergeCommandBarItems(false, new CommandBarItem[] { newBarItem, loadDefaultBarItem });
        }

        /// <summary>
        /// Opens the first selected library in a separate Pkcs11Store and shows its certificates in
        /// a modal dialog. The delete and import handlers below change that store and reassign the
        /// dialog's certificate list afterwards.
        /// </summary>
        private void OpenLibrary()
        {
            Item item = this.Selection[0];
            Pkcs11Store tempStore = new Pkcs11Store();
            tempStore.LoadLibrary(item.Library);

            using (CertificateDialog listWindow = new CertificateDialog())
            {
                listWindow.List.CertificatesDelete += delegate (object sender, EventArgs args)
                {
                    // The admin check comes first, and only then is a PIN requested; a null PIN
                    // means the prompt was dismissed, and nothing is deleted.
                    if (Service.CanMakeCertificationAdminOp(listWindow))
                    {
                        SecureString password = Service.GetPIN(listWindow);

                        if (password != null)
                        {
                            // A wrong PIN jumps to the catch from the first certificate that
                            // fails, so the list reassignment is skipped and the dialog keeps
                            // showing the certificates it had before.
                            try
                            {
                                foreach (X509Certificate certificate in listWindow.List.Selection)
                                {
                                    tempStore.DeleteCertificate(certificate, password);
                                }

                                listWindow.List.Certificates = tempStore.Certificates;
                            }
                            catch (WrongPINException)
                            {
                                MessageWindow.ShowLocalized(listWindow, "Error_", "WrongPinCode", "WrongPinCode_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                };

                listWindow.List.CertificatesImport += delegate (object sender, EventArgs args)
                {
                    if (Service.CanMakeCertificationAdminOp(listWindow))
                    {
                        using (CertificateImporterDialog certImportForm = new CertificateImporterDialog())
                        {
                            // The importer receives only the library path, so tempStore must be
                            // refreshed after a successful import before its certificates are read
                            // again.
                            certImportForm.PKCS11Library = item.Library;

                            if (certImportForm.ShowDialog(listWindow) == DialogResult.OK)
                            {
                                tempStore.Refresh();
                                listWindow.List.Certificates = tempStore.Certificates;
                            }
                        }
                        
                    }
                };

                // The list is filled before ShowDialog; the handlers above run only while the
                // dialog is open.
                listWindow.List.Certificates = tempStore.Certificates;
                listWindow.ShowDialog(this);
            }
        }

        /// <summary>
        /// Works in two steps: a name is taken from an InputDialog, then a file from an
        /// OpenFileDialog. Both duplicate checks compare against the saved configuration, not
        /// against items added or removed since Load.
        /// </summary>
        private void NewLibrary()
        {
            string libraryName = null;

            using (InputDialog newLibrary = new InputDialog())
            {
                newLibrary.InputEntry = Resources.GetString("Entry_", "Library");
                newLibrary.InputEntryDescription = Resources.GetString("EntryDescription_", "Library");

                if (newLibrary.ShowDialog(this) == DialogResult.OK)
                {
                    libraryName = newLibrary.InputEntry;

                    // A non-null lookup means the name is already configured, and the method
                    // returns without asking for a file.
                    if (Service.ESignSection.PKCS11Libraries[libraryName] != null)
                    {
                        MessageWindow.ShowLocalized(this, "Error_", "LibraryNameAlreadyExists", "LibraryNameAlreadyExists_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            // libraryName is still null when the name dialog was cancelled, which skips the file
            // step.
            if (libraryName != null)
            {
                using (OpenFileDialog newLibrary = new OpenFileDialog())
                {
                    newLibrary.Filter = Resources.GetString("Filter_", "Library");
                    newLibrary.FilterIndex = 0;

                    string windows = Environment.GetFolderPath(Environment.SpecialFolder.System);

                    // The dialog is freshly created, so this always starts browsing in the system
                    // folder.
                    if (string.IsNullOrEmpty(newLibrary.InitialDirectory)) { newLibrary.InitialDirectory = windows; }

                    if (newLibrary.ShowDialog(this) == DialogResult.OK)
                    {
                        string libraryFile = newLibrary.FileName;

                        // A file chosen directly in the system folder is stored by file name only.
                        // For example, "<system folder>\token.dll" becomes "token.dll", while a
                        // file in any other folder keeps its full path. The folder comparison
                        // ignores case.
                        if (windows.Equals(Path.GetDirectoryName(libraryFile), StringComparison.InvariantCultureIgnoreCase))
                        {
                            libraryFile = Path.GetFileName(libraryFile);
                        }

                        foreach (string name in Service.ESignSection.PKCS11Libraries.Keys)
                        {
                            string library = Service.ESignSection.PKCS11Libraries[name];

                            if (libraryFile.Equals(library, StringComparison.InvariantCultureIgnoreCase))
                            {
                                MessageWindow.ShowLocalized(this, "Error_", "LibraryAlreadyExists", "LibraryAlreadyExists_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }

                        // AddLibrary with refresh reloads every library; if the new one is
                        // invalid, the item is removed again and the flags are left untouched.
                        if (AddLibrary(libraryName, libraryFile, true))
                        {
                            hasDefaultValues = false;
                            hasChanged = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every selected row after a single confirmation that lists all of their names.
        /// </summary>
        private void DeleteLibrary()
        {
            List<string> libraryNames = new List<string>();

            foreach (Item item in this.Selection)
            {
                libraryNames.Add(item.Name);
            }

            if (MessageWindow.ConfirmDelete(this, libraryNames.ToArray()) == DialogResult.Yes)
            {
                foreach (Item item in this.Selection)
                {
                    items.Remove(item);
                    // The flags are set inside the loop, so with an empty selection they keep
                    // their values.
                    this.hasDefaultValues = false;
                    this.hasChanged = true;
                }

                // Rebuilds the store from the remaining items and rebinds the list.
                RefreshData();
            }
        }

        public bool HasChanged
        {
            get { return this.hasChanged; }
        }

        /// <summary>
        /// Writing "true" first makes Load take the default branch and set hasDefaultValues. The
        /// setting stays stored until a Save runs while hasDefaultValues is false.
        /// </summary>
        private void LoadDefault()
        {
            Service.ESignSection.Settings["LoadDefaultPKCS#11Libraries"] = "true";
            this.Load();
        }

        public void Load()
        {
            // Clearing first keeps repeated loads from duplicating entries.
            this.items.Clear();

            string loadDefault = Service.ESignSection.Settings["LoadDefaultPKCS#11Libraries"];

            // TryParse writes hasDefaultValues in both cases, so an unparsable setting leaves it
            // false and falls through to the configured list. A value of "false" also falls
            // through to the configured list.
            if (!string.IsNullOrEmpty(loadDefault) && bool.TryParse(loadDefault, out this.hasDefaultValues) && this.hasDefaultValues)
            {
                // Iterating the collection yields its keys, and each value is looked up by its
                // key.
                NameValueCollection libraries = Service.LoadDefaultPKCS11Libraries();

                foreach(string name in libraries)
                {
                    string library = libraries[name];
                    // refresh is false here, so each library is loaded once, by the single
                    // RefreshData call below.
                    AddLibrary(name, library, false);
                }
            }
            else
            {
                foreach (string name in Service.ESignSection.PKCS11Libraries.Keys)
                {
                    string library = Service.ESignSection.PKCS11Libraries[name];
                    AddLibrary(name, library, false);
                }
            }
                
            // If any library fails to load, every item is dropped, not only the invalid one.
            try
            {
                RefreshData();
            }
            catch(InvalidPkcs11LibraryException)
            {
                MessageWindow.ShowLocalized(this, "Error_", "InvalidLibrary", "InvalidLibrary_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                items.Clear();
            }
        }

        /// <summary>
        /// Always clears the configured pairs. While the defaults are in use it writes no pairs and
        /// keeps the setting, so the next Load reads the defaults again. Otherwise it removes the
        /// setting and writes one pair per item, so the next Load uses these pairs.
        /// </summary>
        public void Save()
        {
            Service.ESignSection.PKCS11Libraries.Clear();

            if(!hasDefaultValues)
            {
                Service.ESignSection.Settings.Remove("LoadDefaultPKCS#11Libraries");
                foreach (Item item in items)
                {
                    Service.ESignSection.PKCS11Libraries.Add(item.Name, item.Library);
                }
            }
        }

        /// <summary>
        /// Columns are matched by name, and an unknown column shows an empty string. The Library
        /// column shows only the file name, while the item keeps whatever path was stored.
        /// </summary>
        protected override object GetColumnData(Item item, ListColumn column)
        {
            if (column.ColumnName == "Name") { return item.Name; }
            if (column.ColumnName == "Library") { return Path.GetFileName(item.Library); }
            if (column.ColumnName == "Description") { return item.Description; }
            return string.Empty;
        }

        /// <summary>
        /// Both this and GetInternalColumns return the base columns followed by Name, Library and
        /// Description.
        /// </summary>
        protected override IEnumerable<ListColumn> GetDefaultListedColumns()
        {
            return PKCS11Column.Name.GetAllColumns();
        }

        protected override IEnumerable<ListColumn> GetInternalColumns()
        {
            return PKCS11Column.Name.GetAllColumns();
        }

        protected override void FormatListItem(ListViewItem listItem, Item item)
        {
            base.FormatListItem(listItem, item);
            // Every row uses the same "library" icon.
            listItem.ImageIndex = PKCS11LibraryList.Icons.GetImageIndex("library");
        }

        /// <summary>
        /// Reloads all item libraries into the shared store and joins each library's tokens with
        /// ';'; for example, tokens {"A", "B"} give "A;B". When no tokens are returned, Description
        /// keeps its earlier value, which is null for a new item. InvalidPkcs11LibraryException
        /// from LoadLibrary is not caught here; Load and AddLibrary catch it.
        /// </summary>
        public override void RefreshData()
        {
            store.Clear();

            foreach (Item item in items)
            {
                string[] tokens = store.LoadLibrary(item.Library);

                if (tokens != null && tokens.Length > 0)
                {
                    item.Description = string.Join(";", tokens);
                }
            }

            BindData(items);

            // Columns are sized to their content when there are rows and to the header text when
            // the list is empty.
            if (this.items.Count > 0)
            {
                AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
            {
                AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
        }
        
        /// <summary>
        /// Double-clicking a row maps to the Open command.
        /// </summary>
        protected override string DoubleClickCommand
        {
            get { return CommandStore.Open.Name; }
        }
        
        /// <summary>
        /// Appends the item and, when refresh is true, reloads all libraries at once. On an invalid
        /// library it shows an error, removes the item and returns false. It returns true whenever
        /// refresh is false.
        /// </summary>
        private bool AddLibrary(string name, string library, bool refresh)
        {
            bool isValid = true;
            Item item = new Item(name, library);
            items.Add(item);

            if (refresh)
            {
                try
                {
                    RefreshData();
                }
                catch (InvalidPkcs11LibraryException)
                {
                    MessageWindow.ShowLocalized(this, "Error_", "InvalidLibrary", "InvalidLibrary_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.items.Remove(item);
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Resolved from the ServiceContainer on every access.
        /// </summary>
        protected static Service Service
        {
            get { return ServiceContainer.Get<Service>(); }
        }

        private class PKCS11Column : ListColumn
        {
            public PKCS11Column(string columnName, Type dataType)
                : base(columnName, dataType)
            {
            }

            /// <summary>
            /// Each of these properties returns a new column instance on every call.
            /// </summary>
            public static PKCS11Column Name
            {
                get
                {
                    return new PKCS11Column("Name", typeof(string));
                }
            }

            public static PKCS11Column Library
            {
                get
                {
                    return new PKCS11Column("Library", typeof(string));
                }
            }
            public static PKCS11Column Description
            {
                get
                {
                    return new PKCS11Column("Description", typeof(string));
                }
            }

            /// <summary>
            /// Keeps the base columns first and then adds this list's three columns.
            /// </summary>
            public override ListColumn[] GetAllColumns()
            {
                List<ListColumn> columns = new List<ListColumn>(base.GetAllColumns());
                columns.Add(PKCS11Column.Name);
                columns.Add(PKCS11Column.Library);
                columns.Add(PKCS11Column.Description);
                return columns.ToArray();
            }
        }

        /// <summary>
        /// Name and Library are fixed at construction; Description is filled in by RefreshData.
        /// </summary>
        public class Item
        {
            private string name;
            private string library;

            public Item(string name, string library)
            {
                this.name = name;
                this.library = library;
            }

            public string Name
            {
                get { return this.name; }
            }

            public string Library
            {
                get { return this.library; }
            }

            public string Description
            {
                get;
                set;
            }
        }
    }

    
}
