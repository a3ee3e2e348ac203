/*
 * Deletes rows from a table over OLE DB, filtered by an optional list of criteria. Execute expands
 * the connection string, has SqlHelper build the DELETE text with one ? per criterion, turns each
 * criterion's evaluated value into a parameter in that order and returns the affected row count.
 * XmlCompile and XmlParse map the task to a SqlDelete element with a Where child.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	/// <summary>
	/// Execute DELETE sql command on a database
	/// </summary>
	public sealed class SqlDeleteTask : SqlCommand, ITask, IXmlSerializable {
		string table;
		CriteriaCollection filter;

		#region Constructors
		/// <summary>
		/// Construct class saying what project they are
		/// </summary>
		/// <param name="project"></param>
		public SqlDeleteTask(Project project) {
			if (project == null)
				throw new ArgumentNullException("project");

			// Created once here and given no setter, so the rest of the class uses it without null
			// checks.
			this.filter = new CriteriaCollection(project, "Where");
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Table to delete rows
		/// </summary>
		public string Table {
			get { return table; }
			set { table = value; }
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

			string sqlCommand = SqlHelper.GetDeleteSqlCommand(table, filter);

			List<OleDbParameter> parameters = new List<OleDbParameter>();

			// OLE DB binds ? placeholders by position, not by the @p names, so parameter p must
			// belong to criterion p in the order BuildFilter emitted them.
			for (int p = 0; p < filter.Count; p++) {
				object value = null;

				// A criterion without a value becomes DBNull through CreateDbParameter.
				if (filter[p].Value != null)
					value = filter[p].Value.Execute(scope);

				parameters.Add(SqlHelper.CreateDbParameter("@p" + p, value));
			}

			return SqlHelper.ExecuteNonQuery(connectionString, sqlCommand, parameters.ToArray());
		}
		#endregion

		#region IXmlSerializable Members
		void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			writer.WriteStartElement("SqlDelete");
			writer.WriteAttributeString("Connection", Connection);
			writer.WriteAttributeString("Table", table);

			filter.XmlCompile(writer, options);

			writer.WriteEndElement();
		}

		void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
			if (xmlNavigator == null)
				throw new ArgumentNullException("xmlNavigator");

			// Clearing first stops criteria from an earlier parse from piling up.
			filter.Clear();
			Connection = xmlNavigator.GetAttribute("Connection", "");
			Table = xmlNavigator.GetAttribute("Table", "");

			foreach (XPathNavigator childNavigator in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
				if (childNavigator.LocalName == "Where") {
					filter.XmlParse(childNavigator);
					continue;
				}
			}
		}
		#endregion
	}
}
