/*
 * Runs BrowseTable, EditTable and the BAPI output-table mapping against in-memory data. A two-row
 * DataTable is handed to the scripts as the variable $(t), and the resulting XML or row states are
 * checked. The SAP test builds a SapTable and passes it to SAPStructure's non-public Execute, so
 * the mapping runs without a live SAP connection.
 */
using System.Collections;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.SAP;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class TableTaskTests
	{
		/// <summary>
		/// AcceptChanges marks both rows Unchanged, so later edits show up as Modified or Deleted
		/// states. Without it, deleting a row still in the Added state would remove it from Rows
		/// altogether.
		/// </summary>
		static DataTable Table()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ID", typeof(string));
			table.Columns.Add("NAME", typeof(string));
			table.Rows.Add("1", "a");
			table.Rows.Add("2", "b");
			table.AcceptChanges();
			return table;
		}

		[Fact]
		public void BrowseTableMapsSortedRowsIntoTheTemplate()
		{
			// The task named 't' reads the variable $(t); the Perform body runs once for each row,
			// with that row's columns available as variables such as $(NAME).
			Project project = ScriptProjectTests.Load(@"<Project>
  <SetVariable Name='$(last)'><Value>-</Value></SetVariable>
  <BrowseTable Name='t' TemplatePath='/root/template/row' Into='/root/rows' SortExpression='ID DESC'>
    <Perform><SetVariable Name='$(last)'><Value>$(NAME)</Value></SetVariable></Perform>
  </BrowseTable>
</Project>");
			XmlDocument data = ScriptProjectTests.Data("<root><template><row><Id/><Name/></row></template><rows/></root>");
			Hashtable variables = new Hashtable();
			variables["$(t)"] = Table();

			Scope scope = project.Run(variables, data);

			// With 'ID DESC' the row with ID 2 is written first, each into its own copy of the
			// template row under /root/rows.
			Assert.Equal("<rows><row><Id>2</Id><Name>b</Name></row><row><Id>1</Id><Name>a</Name></row></rows>", data.SelectSingleNode("/root/rows").OuterXml);
			// The template itself is left empty, which shows that each output row is a copy.
			Assert.Equal("<row><Id /><Name /></row>", data.SelectSingleNode("/root/template/row").OuterXml);
			// Rows run in sorted order 2 then 1, so the last Perform sets $(last) to row 1's NAME,
			// "a"; an unsorted walk would leave "b".
			Assert.Equal("a", scope.Variables["$(last)"]);
		}

		[Fact]
		public void EditTableAddsModifiesAndDeletesRowsByState()
		{
			// Each item's state attribute chooses the edit. The Key node, named by RowId and
			// mapped to column ID, finds the row to modify or delete, and Label is mapped to NAME.
			Project project = ScriptProjectTests.Load(@"<Project>
  <EditTable Name='t' DataPath='/root/items/item' RowId='Key'>
    <Columns><Column Name='ID' Node='Key'/><Column Name='NAME' Node='Label'/></Columns>
  </EditTable>
</Project>");
			XmlDocument data = ScriptProjectTests.Data(@"<root><items>
  <item state='Modified'><Key>1</Key><Label>A</Label></item>
  <item state='Added'><Key>3</Key><Label>c</Label></item>
  <item state='Deleted'><Key>2</Key></item>
</items></root>");
			DataTable table = Table();
			Hashtable variables = new Hashtable();
			variables["$(t)"] = table;

			project.Run(variables, data);

			// Key 1 is Modified, so NAME changes from "a" to "A"; key 3 is Added as a new row with
			// "c".
			Assert.Equal("A", table.Select("ID='1'")[0]["NAME"]);
			Assert.Equal("c", table.Select("ID='3'")[0]["NAME"]);
			// Rows[1] is the row with ID 2. It stays in Rows with the Deleted state because
			// Table() accepted it first.
			Assert.Equal(DataRowState.Deleted, table.Rows[1].RowState);
		}

		// Answers the calls BAPITask and SAPTableReader make on a table of the SAP.Functions library.
		public class SapTable
		{
			/// <summary>
			/// Cells are stored row by row; every public accessor takes 1-based indexes and
			/// subtracts one.
			/// </summary>
			readonly string[] columns;
			readonly object[][] rows;

			public SapTable(string name, string[] columns, params object[][] rows)
			{
				this.Name = name;
				this.columns = columns;
				this.rows = rows;
			}

			public string Name { get; private set; }

			public int RowCount { get { return rows.Length; } }

			public int ColumnCount { get { return columns.Length; } }

			/// <summary>
			/// IndexerName renames the indexer's property from Item to ColumnName, so a caller
			/// looking up ColumnName by name reaches it; column 1 is the first name.
			/// </summary>
			[IndexerName("ColumnName")]
			public string this[int column] { get { return columns[column - 1]; } }

			public object Cell(int row, int column)
			{
				return rows[row - 1][column - 1];
			}
		}

		[Fact]
		public void BapiOutputTableMapsSapRowsThroughColumnMapping()
		{
			Project project = ScriptProjectTests.Load(@"<Project>
  <BAPI Function='Z_ITEMS'>
    <OutputTables>
      <Table Name='ITEMS' TemplatePath='/root/template/item' Into='/root/items'>
        <Columns><Column Name='MATNR' Node='Id'/><Column Name='MAKTX' Node='Text'/></Columns>
      </Table>
    </OutputTables>
  </BAPI>
</Project>");
			BAPITask bapi = (BAPITask)project.Tasks[0];
			XmlDocument data = ScriptProjectTests.Data("<root><template><item><Id/><Text/></item></template><items/></root>");
			// An empty Project is run only for a Scope that carries the data document the mapping
			// writes into.
			Scope scope = new Project().Run(data);
			SapTable table = new SapTable("ITEMS", new[] { "MATNR", "MAKTX" }, new object[] { "M1", "Bolt" }, new object[] { "M2", "Nut" });

			// BindingFlags and the (object, Scope) types select the non-public instance overload.
			// It runs on the first output-table definition with the SapTable as the function's
			// returned table.
			typeof(SAPStructure).GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(Scope) }, null)
				.Invoke(bapi.OutputTables[0], new object[] { table, scope });

			// Each SAP row becomes a copy of the template item, with MATNR written to Id and MAKTX
			// to Text in row order.
			Assert.Equal("<items><item><Id>M1</Id><Text>Bolt</Text></item><item><Id>M2</Id><Text>Nut</Text></item></items>", data.SelectSingleNode("/root/items").OuterXml);
		}
	}
}
