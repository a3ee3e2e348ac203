/*
 * Fills a list view from DataTable rows. It formats the visible columns into item text and tags
 * each item with the T built from its row. It also keeps a map from each list item to its row so
 * subclasses can look the row up later.
 */
namespace JALLELIX.Windows.Forms {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Data;

	public abstract class DataTableListView<T> : ListView<T> {
		Dictionary<ListViewItem, DataRow> boundRows;

		protected bool TryGetBoundRow(ListViewItem listItem, out DataRow row) {
			if (boundRows == null) {
				// The map exists only after a bind has completed, so this throws until
				// InternalBindData has run.
				throw new InvalidOperationException("BoundRows is not set. You need to call BindData method to use this method.");
			}

			return boundRows.TryGetValue(listItem, out row);
		}

		protected void SetBoundItems(Dictionary<ListViewItem, DataRow> rows) {
			this.boundRows = rows;
		}

		protected virtual void FormatListItem(ListViewItem listItem, T item, DataRow row) {
			base.FormatListItem(listItem, item);
		}

		public void BindData(IDataTableProvider dataProvider) {
			if (dataProvider == null) {
				this.Items.Clear();
				return;
			}

			int internalColumns;
			// GetBindingColumns also reports how many leading columns are fetched but not shown.
			var columns = GetBindingColumns(out internalColumns);
			var dt = dataProvider.GetData(columns.ToArray());
			var rows = dt.Rows;
			this.InternalBindData(rows, internalColumns, columns);
		}

		public void BindData(DataTable table, int internalColumnCount, IList<ListColumn> columns) {
			if (table == null) {
				this.Items.Clear();
				return;
			}

			this.InternalBindData(table.Rows, internalColumnCount, columns);
		}

		protected override object GetColumnData(T item, ListColumn column) {
			return null;
		}

		protected virtual T GetItemForDataRow(DataRow row) {
			// By default the item is taken from the row's first column, and the cast fails unless
			// that value is a T.
			return (T)row[0];
		}

		protected internal void InternalBindData(DataRowCollection rows, int internalColumns, IList<ListColumn> columns) {
			if (rows == null) {
				throw new ArgumentNullException("items");
			}
			if (columns == null) {
				throw new ArgumentNullException("columns");
			}

			var dataFormatters = this.GetDataFormatters();

			var boundRows = new Dictionary<ListViewItem, DataRow>();
			var listItems = new List<ListViewItem>();
			foreach (DataRow row in rows) {
				var subItems = new string[columns.Count];
				for (int i = internalColumns; i < columns.Count; i++) {
					ListColumn column = columns[i];
					// Leading internal columns are skipped and the rest shift left. With 1
					// internal column and 4 columns, row[1] to row[3] fill subItems[0] to
					// subItems[2].
					subItems[i - internalColumns] = this.FormatCell(dataFormatters, column.DataType, row[i]);
				}

				var listItem = new ListViewItem(subItems);
				var item = this.GetItemForDataRow(row);
				listItem.Tag = item;
				this.FormatListItem(listItem, item, row);

				listItems.Add(listItem);
				boundRows.Add(listItem, row);
			}

			// All items are built first and swapped in between BeginUpdate and EndUpdate, so the
			// view does not redraw for each item.
			this.BeginUpdate();
			this.Items.Clear();
			this.Items.AddRange(listItems.ToArray());
			this.EndUpdate();

			SetBoundItems(boundRows);
		}
	}
}
