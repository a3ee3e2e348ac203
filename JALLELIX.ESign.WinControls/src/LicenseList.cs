/*
 * Lists the licences returned by the registered Service, with owner, start-date and end-date
 * columns, and adds a Delete command that removes the selected licences and reloads. Load fills
 * the items list and RefreshData binds it. The base ListView then asks GetColumnData for each cell
 * and FormatListItem for each row's icon and colour.
 */
namespace JALLELIX.ESign.WinControls {
    using JALLELIX;
    using JALLELIX.ESign.License;
    using JALLELIX.Windows.Forms;
    using JALLELIX.Windows.Forms.Commands;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    class LicenseList : ListView<LicenseBag> {
        /// <summary>
        /// Backing list for the view; Load replaces its contents and RefreshData binds it.
        /// </summary>
        readonly List<LicenseBag> items = new List<LicenseBag>();

        protected override void OnInitializeCommands() {
            base.OnInitializeCommands();

            // Command: 刪除
            var deleteBinding = new CommandBinding(CommandStore.Delete);
            deleteBinding.Execute += delegate(ExecuteEventArgs args) {
                // The list is reloaded only when the service reports that a deletion happened, but
                // the command is marked handled either way.
                if (Service.DeleteLicenses(this, Selection)) {
                    Load();
                }

                args.Handled = true;
            };
            CommandBindings.Add(deleteBinding);

            // CommandBarItems
            MergeCommandBarItems(true, new CommandBarItem[] {
                new CommandBarItem(CommandStore.Delete) { BeginGroup = true }
            });
        }

        /// <summary>
        /// Each static property returns a new instance, and GetAllColumns adds all three to the
        /// base columns, so any of them can be used to get the full set.
        /// </summary>
        class LicenseColumn : ListColumn {
            public LicenseColumn(string columnName, Type dataType) : base(columnName, dataType) { }

            public static LicenseColumn Owner {
                get { return new LicenseColumn("Owner", typeof(string)); }
            }

            public static LicenseColumn StartDate {
                get { return new LicenseColumn("StartDate", typeof(string)); }
            }

            public static LicenseColumn EndDate {
                get { return new LicenseColumn("EndDate", typeof(string)); }
            }

            public override ListColumn[] GetAllColumns() {
                var columns = new List<ListColumn>(base.GetAllColumns());
                columns.Add(Owner);
                columns.Add(StartDate);
                columns.Add(EndDate);
                return columns.ToArray();
            }
        }

        protected override object GetColumnData(LicenseBag item, ListColumn column) {
            // Matched by ColumnName, so these strings must equal the names given in LicenseColumn;
            // any other column shows an empty string.
            if (column.ColumnName == "Owner") {
                return item.Subject;
            }

            if (column.ColumnName == "StartDate") {
                // A licence without a start date shows an empty cell instead of a date.
                return item.StartDate == null ? string.Empty : item.StartDate.Value.ToLongDateString();
            }

            if (column.ColumnName == "EndDate") {
                return item.EndDate == null ? string.Empty : item.EndDate.Value.ToLongDateString();
            }

            return string.Empty;
        }

        protected override System.Collections.Generic.IEnumerable<ListColumn> GetDefaultListedColumns() {
            // Owner only serves as an instance to call GetAllColumns on, so every column is both
            // listed and internal.
            return LicenseColumn.Owner.GetAllColumns();
        }

        protected override System.Collections.Generic.IEnumerable<ListColumn> GetInternalColumns() {
            return LicenseColumn.Owner.GetAllColumns();
        }

        protected override void FormatListItem(ListViewItem listItem, LicenseBag item) {
            base.FormatListItem(listItem, item);
            listItem.ImageIndex = Icons.GetImageIndex("certificate");

            // Lifted comparisons with a null date are false, so a licence with no start date is
            // not blue and one with no end date is not red. Blue marks a licence not yet started
            // and red one already ended, and the start check wins.
            if (DateTime.Now < item.StartDate) {
                listItem.ForeColor = Color.Blue;
            }
            else if (DateTime.Now > item.EndDate) {
                listItem.ForeColor = Color.Red;
            }
        }

        public void Load() {
            items.Clear();
            items.AddRange(Service.GetLicenses(true));
            RefreshData();
        }

        public override void RefreshData() {
            base.BindData(items);

            // Sizing to content with no rows would shrink the columns, so an empty list is sized
            // to its headers.
            if (items.Count > 0) {
                AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else {
                AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
        }

        protected static Service Service {
            // Looked up again on every access instead of being cached.
            get { return ServiceContainer.Get<Service>(); }
        }
    }
}
