/*
 * Inserts one row into a table over OLE DB. Execute expands the connection string and table name
 * in the scope, builds an INSERT with one placeholder per column, evaluates each column's value
 * into a parameter at the same index and returns the affected row count. XmlCompile and XmlParse
 * map the task to a SqlInsert element whose Columns child holds the column list.
 */
using System;
using System.Data.OleDb;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	/// <summary>
	/// Execute INSERT sql command on a database
	/// </summary>
	public sealed class SqlInsertTask : SqlCommand, ITask, IXmlSerializable {
		Project project;
		string table;
		ColumnCollection<Column> columns;

		#region Constructors
		/// <summary>
		/// Construct class saying what project they are
		/// </summary>
		/// <param name="project"></param>
		public SqlInsertTask(Project project) {
			if (project == null)
				throw new ArgumentNullException("project");

			// The collection exists from construction, so Execute and the XML methods use the
			// field directly instead of the lazy Columns property.
			this.columns = new ColumnCollection<Column>(project, "Columns");
			this.project = project;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Table to insert rows
		/// </summary>
		public string Table {
			get { return table; }
			set { table = value; }
		}

		/// <summary>
		/// Columns to insert
		/// </summary>
		public ColumnCollection<Column> Columns {
			get {
				if (columns == null)
					columns = new ColumnCollection<Column>(project, "Columns");

				return columns;
			}
		}
		#endregion

		#region ITask Members
		object ITask.Execute(Scope scope) {
			string connectionString = scope.ExpandValue(Connection);

			if (string.IsNullOrEmpty(connectionString))
				throw new ScriptingException("Connection string is empty.");

			string sqlCommand = SqlHelper.GetInsertSqlCommand(scope.ExpandValue(table), columns);

			// parameters[p] must match column p because OLE DB binds the ? placeholders by
			// position; the @p names play no part in binding.
			OleDbParameter[] parameters = new OleDbParameter[columns.Count];

			for (int p = 0; p < columns.Count; p++) {
				object value = columns[p].Value.Execute(scope);
				parameters[p] = SqlHelper.CreateDbParameter("@p" + p, value);
			}

			return SqlHelper.ExecuteNonQuery(connectionString, sqlCommand, parameters);
		}
		#endregion

		#region IXmlSerializable Members
		void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteStartElement("SqlInsert");
			writer.WriteAttributeString("Connection", Connection);
			writer.WriteAttributeString("Table", table);

			columns.XmlCompile(writer, options);
			writer.WriteEndElement();
		}

		void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
			if (xmlNavigator == null)
				throw new ArgumentNullException("xmlNavigator");

			// Clearing first keeps columns from an earlier parse out of the result; child elements
			// other than Columns are ignored.
			columns.Clear();
			Connection = xmlNavigator.GetAttribute("Connection", "");
			Table = xmlNavigator.GetAttribute("Table", "");

			foreach (XPathNavigator childNavigator in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
				if (childNavigator.LocalName == "Columns") {
					columns.XmlParse(childNavigator);
					continue;
				}
			}
		}
		#endregion
	}
}
