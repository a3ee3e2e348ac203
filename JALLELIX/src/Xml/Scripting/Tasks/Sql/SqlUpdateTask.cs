/*
 * Updates rows in a table over OLE DB. Execute expands the connection string and table name,
 * builds UPDATE ... SET with one placeholder per column followed by the filter's WHERE
 * placeholders, and fills parameters in that same order before returning the affected row count.
 * XmlCompile and XmlParse map the task to a SqlUpdate element with Columns and Where children.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	/// <summary>
	/// Execute sql UPDATE command on a database
	/// </summary>
	public sealed class SqlUpdateTask : SqlCommand, ITask, IXmlSerializable {
		Project project;
		string table;
		ColumnCollection<Column> columns;
		CriteriaCollection filter;

		#region Constructors
		/// <summary>
		/// Construct class saying what project they are
		/// </summary>
		/// <param name="project"></param>
		public SqlUpdateTask(Project project) {
			if (project == null)
				throw new ArgumentNullException("project");

			// Both collections exist from construction, so Execute and the XML methods use the
			// fields without null checks.
			this.columns = new ColumnCollection<Column>(project, "Columns");
			this.filter = new CriteriaCollection(project, "Where");
			this.project = project;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Table to update rows
		/// </summary>
		[VariableSpec]
		public string Table {
			get { return table; }
			set { table = value; }
		}

		/// <summary>
		/// Columns to update
		/// </summary>
		public ColumnCollection<Column> Columns {
			get {
				if (columns == null)
					columns = new ColumnCollection<Column>(project, "Columns");

				return columns;
			}
		}

		/// <summary>
		/// Filter to perform sql operation on
		/// </summary>
		public CriteriaCollection Filter {
			get { return filter; }
		}
		#endregion

		#region ITask Members
		object ITask.Execute(Scope scope) {
			string connectionString;

			connectionString = scope.ExpandValue(Connection);

			if (string.IsNullOrEmpty(connectionString))
				throw new ScriptingException("Connection string is empty.");

			string sqlCommand = SqlHelper.GetUpdateSqlCommand(scope.ExpandValue(table), columns, filter);

			List<OleDbParameter> parameters = new List<OleDbParameter>();
			// One running index across both loops keeps parameter order equal to placeholder
			// order: with columns a, b and one criterion c, a and b take @p0 and @p1 for SET and c
			// takes @p2, matching UPDATE T SET a = ?,b = ? WHERE ( c = ? ).
			int parameterIndex = 0;

			for (int p = 0; p < columns.Count; p++) {
				object value = columns[p].Value.Execute(scope);

				parameters.Add(SqlHelper.CreateDbParameter("@p" + parameterIndex, value));
				parameterIndex++;
			}

			// Filter parameters must follow all column parameters, because their placeholders come
			// after the SET list.
			for (int p = 0; p < filter.Count; p++) {
				object value = null;

				// A criterion without a value is sent as DBNull.
				if (filter[p].Value != null)
					value = filter[p].Value.Execute(scope);

				parameters.Add(SqlHelper.CreateDbParameter("@p" + parameterIndex, value));
				parameterIndex++;
			}

			return SqlHelper.ExecuteNonQuery(connectionString, sqlCommand, parameters.ToArray());
		}
		#endregion

		#region IXmlSerializable Members
		void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			writer.WriteStartElement("SqlUpdate");
			writer.WriteAttributeString("Connection", Connection);
			writer.WriteAttributeString("Table", table);

			columns.XmlCompile(writer, options);
			filter.XmlCompile(writer, options);

			writer.WriteEndElement();
		}

		void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
			if (xmlNavigator == null)
				throw new ArgumentNullException("xmlNavigator");

			// Both lists are cleared first so a repeated parse does not merge with earlier
			// content.
			columns.Clear();
			filter.Clear();
			Connection = xmlNavigator.GetAttribute("Connection", "");
			Table = xmlNavigator.GetAttribute("Table", "");

			foreach (XPathNavigator childNavigator in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
				if (childNavigator.LocalName == "Columns") {
					columns.XmlParse(childNavigator);
					continue;
				}
				if (childNavigator.LocalName == "Where") {
					filter.XmlParse(childNavigator);
					continue;
				}
			}
		}
		#endregion
	}
}
