/*
 * Tests the library's ListView and DataTableListView through subclasses with a fixed Name and Size
 * layout, reading back each row's text after the form is shown. EntryList binds plain objects, and
 * EntryTable binds itself as the table provider. Neither test calls RefreshData; rows are expected
 * once the form is shown. Sorting is driven by a simulated column click or by setting SortColumn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, never in parallel with each other.
	/// </summary>
	[Collection("WinForms")]
	public class ListViewTests
	{
		static readonly ListColumn NameColumn = new ListColumn("Name", typeof(string));
		static readonly ListColumn SizeColumn = new ListColumn("Size", typeof(int));

		class Entry
		{
			public string Name;
			public int Size;
		}

		class EntryList : JALLELIX.Windows.Forms.ListView<Entry>
		{
			public Entry[] Entries;

			protected override IEnumerable<ListColumn> GetDefaultListedColumns() { return new[] { NameColumn, SizeColumn }; }
			protected override IEnumerable<ListColumn> GetInternalColumns() { return new ListColumn[0]; }
			public override void RefreshData() { BindData(Entries); }
			protected override object GetColumnData(Entry item, ListColumn column)
			{
				// Size is returned as an int, not as text, so the sort test expects numeric order
				// 9, 10, 100 rather than the string order 10, 100, 9.
				return column == NameColumn ? (object)item.Name : item.Size;
			}
			/// <summary>
			/// Calls the protected handler directly, as a header click would.
			/// </summary>
			public void ClickColumn(int index) { OnColumnClick(new ColumnClickEventArgs(index)); }
		}

		class EntryTable : DataTableListView<string>, IDataTableProvider
		{
			public DataTable Table;

			protected override IEnumerable<ListColumn> GetDefaultListedColumns() { return new[] { NameColumn, SizeColumn }; }
			protected override IEnumerable<ListColumn> GetInternalColumns() { return new ListColumn[0]; }
			/// <summary>
			/// A null Table binds null. Otherwise the view passes itself as the IDataTableProvider
			/// whose GetData supplies the rows.
			/// </summary>
			public override void RefreshData() { BindData(Table == null ? null : this); }
			public DataTable GetData(ListColumn[] columns)
			{
				// Fails the test unless the columns are asked for by name, in listed order.
				Assert.Equal(new[] { "Name", "Size" }, columns.Select(c => c.ColumnName));
				return Table;
			}
		}

		static string[] Column(System.Windows.Forms.ListView view, int index)
		{
			// Reads one subitem's text for every item, in current display order; index 0 is the
			// first column.
			return view.Items.Cast<ListViewItem>().Select(i => i.SubItems[index].Text).ToArray();
		}

		[Fact]
		public void ListViewListsItemsAndSortsByTheClickedColumn()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					EntryList list = new EntryList();
					list.Entries = new[] { new Entry { Name = "b", Size = 10 }, new Entry { Name = "a", Size = 9 }, new Entry { Name = "c", Size = 100 } };
					form.Controls.Add(list);
					form.Show();

					Assert.Equal(new[] { "b", "a", "c" }, Column(list, 0));
					Assert.Equal(new[] { "10", "9", "100" }, Column(list, 1));

					list.Sorting = SortOrder.Ascending;
					// With Sorting set to ascending, the first click on Size sorts upward, and a
					// second click on the same column is expected to reverse the order.
					list.ClickColumn(1);
					Assert.Equal(new[] { "9", "10", "100" }, Column(list, 1));
					list.ClickColumn(1);
					Assert.Equal(new[] { "100", "10", "9" }, Column(list, 1));
				}
			});
		}

		[Fact]
		public void DataTableListViewListsRowsAndSortsThem()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					EntryTable table = new EntryTable();
					table.Table = new DataTable();
					table.Table.Columns.Add("Name", typeof(string));
					table.Table.Columns.Add("Size", typeof(int));
					table.Table.Rows.Add("beta", 2);
					table.Table.Rows.Add("alpha", 30);
					form.Controls.Add(table);
					form.Show();

					Assert.Equal(new[] { "beta", "alpha" }, Column(table, 0));
					Assert.Equal(new[] { "2", "30" }, Column(table, 1));
					// Each item's Tag is expected to hold the row's Name value.
					Assert.Equal("alpha", table.Items[1].Tag);

					table.Sorting = SortOrder.Ascending;
					table.SortColumn = NameColumn;
					Assert.Equal(new[] { "alpha", "beta" }, Column(table, 0));

					// The new columns keep the names Name and Size, so GetData's check still
					// holds. A fresh Size instance as sort column is expected to give 2, 30.
					table.SetListedColumns(new[] { new ListColumn("Name", "Entry", typeof(string)), new ListColumn("Size", "Entry", typeof(int)) });
					table.SortColumn = new ListColumn("Size", "Entry", typeof(int));
					Assert.Equal(new[] { "2", "30" }, Column(table, 1));
				}
			});
		}
	}
}
