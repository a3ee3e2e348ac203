/*
 * Lists the .sig and .tms files directly inside a folder as rows of a DataTable bound to a
 * details-view list, with a certificate or timestamp icon per row. Setting FolderPath reloads the
 * list once the window handle exists, and RefreshData builds, binds and sizes the table. Open,
 * save-as and delete commands act on the first selected file through the shared Service.
 * OnInitializeCommands creates the command bar item collection, so it must run before
 * CommandBarItems or LockCommandBarItems is used.
 */
namespace JALLELIX.Evnotia.WinControls
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Windows.Forms;
	using JALLELIX;
	using JALLELIX.Windows.Forms;
	using JALLELIX.Windows.Forms.Commands;

	/// <summary>
	/// A listview that shows signature and timestamp files in a specified location.
	/// </summary>
	public class FileListView : DataTableListView<string>
	{
		protected static Service Service
		{
			// Resolved from ServiceContainer on every access rather than cached in this control.
			get { return ServiceContainer.Get<Service>(); }
		}

		private string folderPath;

		public string FolderPath
		{
			get { return this.folderPath; }
			set
			{
				this.folderPath = value;
				this.OnFolderPathChanged();
			}
		}

		protected virtual void OnFolderPathChanged()
		{
			// Before the handle exists the new path is only stored, and nothing is loaded until
			// RefreshData is next called.
			if (this.IsHandleCreated)
				this.RefreshData();
		}

		protected override void FormatListItem(ListViewItem listItem, string item, DataRow row)
		{
			base.FormatListItem(listItem, item, row);
			// AddRow stores a FileType in this cell, so the cast holds for rows built here; any
			// value other than Signature gets the timestamp icon.
			FileType type = (FileType)row[FileListColumn.Type.ColumnName];
			listItem.ImageIndex = (type == FileType.Signature)
							? Icons.GetImageIndex("certificate")
							: Icons.GetImageIndex("timestamp");
		}

		private CommandBarItemCollection commandBarItems;
		/// <summary>
		/// Gets a list of command bar items.
		/// </summary>
		public CommandBarItem[] CommandBarItems
		{
			get { return this.commandBarItems.ToArray(); }
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			// -------------------------
			// open
			var openBinding = new CommandBinding(CommandStore.Open);
			openBinding.QueryState += args =>
			{
				if (this.SelectedItems.Count > 0)
				{
					string filePath = this.Selection[0];
					// Drops only the last extension, so C:\docs\report.pdf.sig gives
					// C:\docs\report.pdf; Open is enabled only when that file exists.
					string sourceFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));
					args.CanExecute = File.Exists(sourceFilePath);
				}
				else
					args.CanExecute = false;
			};
			openBinding.Execute += args =>
			{
				if (this.SelectedItems.Count > 0)
				{
					Service.OpenFile(this, this.Selection[0]);
					args.Handled = true;
				}
			};
			this.CommandBindings.Add(openBinding);

			// Save as
			var saveBinding = new CommandBinding(CommandStore.SaveAs);
			saveBinding.QueryState += args =>
			{
				args.CanExecute = this.SelectedItems.Count > 0 && File.Exists(this.Selection[0]);
			};
			saveBinding.Execute += args =>
			{
				if (this.SelectedItems.Count > 0)
				{
					// The items are re-enabled only when SaveasFile returns normally.
					this.LockCommandBarItems(true);
					Service.SaveasFile(this, this.Selection[0]);
					this.LockCommandBarItems(false);
					args.Handled = true;
				}
			};
			this.CommandBindings.Add(saveBinding);

			// delete
			var deleteBinding = new CommandBinding(CommandStore.Delete);
			deleteBinding.QueryState += args =>
			{
				args.CanExecute = this.SelectedItems.Count > 0 && File.Exists(this.Selection[0]);
			};
			deleteBinding.Execute += args =>
			{
				if (this.SelectedItems.Count > 0)
				{
					// The list is reloaded only when DeleteFile reports true.
					if (Service.DeleteFile(this, this.Selection[0], true))
						this.RefreshData();

					args.Handled = true;
				}
			};
			this.CommandBindings.Add(deleteBinding);

			// ----------------------------
			// CommandBarItems
			#region CommandBarItems

			var openHandlerItem = new CommandBarItem(CommandStore.Open);
			openHandlerItem.LocalizationKey = "OpenOriginalFile";
			openHandlerItem.BeginGroup = true;

			var saveItem = new CommandBarItem(CommandStore.SaveAs);
			saveItem.BeginGroup = true;

			var deleteItem = new CommandBarItem(CommandStore.Delete);
			deleteItem.BeginGroup = true;

			var refreshItem = new CommandBarItem(CommandStore.Refresh);
			refreshItem.BeginGroup = true;

			this.commandBarItems = new CommandBarItemCollection();
			this.commandBarItems.AddRange(new[]{
				openHandlerItem,
				saveItem,
				deleteItem,
				refreshItem,
			});
			// Refresh is exposed through CommandBarItems but left out of this merge.
			this.MergeCommandBarItems(true, new[]{
				openHandlerItem,
				saveItem,
				deleteItem,
			});
			#endregion
		}

		public void LockCommandBarItems(bool lockItem)
		{
			foreach (var item in this.commandBarItems)
				item.Enabled = !lockItem;
		}

		protected override View DefaultViewStyle
		{
			get { return View.Details; }
		}

		protected override IEnumerable<ListColumn> GetDefaultListedColumns()
		{
			return new[]{
				FileListColumn.Name,
				FileListColumn.Type,
				FileListColumn.CreatedDate,
				FileListColumn.ModifiedDate,
			};
		}

		protected override IEnumerable<ListColumn> GetInternalColumns()
		{
			return new[]{
				FileListColumn.Id,
			};
		}

		public override void RefreshData()
		{
			if (Resources == null)
				return;

			// A null, empty or missing folder binds no data, which clears the list.
			if (string.IsNullOrEmpty(this.folderPath) || !Directory.Exists(this.folderPath))
			{
				this.BindData((IDataTableProvider)null);
				return;
			}

			var data = new DataTable();
			// AddRow writes cells by position 0 to 4 (full path, name, type, created, modified),
			// so this column order must match it.
			foreach (var col in FileListColumn.Id.GetAllColumns())
			{
				data.Columns.Add(col.ColumnName, col.DataType);
			}

			// Searches only the top directory; signature rows are added before timestamp rows.
			foreach (var file in Directory.GetFiles(this.folderPath, "*.sig"))
			{
				var fi = new FileInfo(file);
				AddRow(data, fi, FileType.Signature);
			}
			foreach (var file in Directory.GetFiles(this.folderPath, "*.tms"))
			{
				var fi = new FileInfo(file);
				AddRow(data, fi, FileType.Timestamp);
			}

			int dataIndex;
			// dataIndex is filled here and passed unchanged to BindData.
			var columns = this.GetBindingColumns(out dataIndex);
			this.BindData(data, dataIndex, columns);

			// With no rows, sizing to content would ignore the titles, so headers set the width
			// instead.
			if (data.Rows.Count > 0)
				this.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			else
				this.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
		}

		private void AddRow(DataTable data, FileInfo file, FileType type)
		{
			var row = data.NewRow();
			row[0] = file.FullName;
			row[1] = Path.GetFileName(file.Name);
			row[2] = type;
			// Both times are stored in UTC, not local time.
			row[3] = file.CreationTime.ToUniversalTime();
			row[4] = file.LastWriteTime.ToUniversalTime();
			data.Rows.Add(row);
		}
	}
}
