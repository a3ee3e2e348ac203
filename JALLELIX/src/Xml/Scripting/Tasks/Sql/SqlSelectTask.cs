/*
 * Runs a query over OLE DB and hands the resulting reader, together with the column mappings, the
 * Into and TemplatePath XPath values and the Perform task list, to ColumnMapping.ExecuteMapping.
 * The statement is either generated from Table and Columns or taken from Command, and either way
 * gets a WHERE clause from the optional criteria, whose values can be evaluated against a node
 * chosen by TemplatePath. Columns, Filter and Tasks are created lazily, so they stay null until
 * accessed or parsed.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Xml;
using System.Xml.XPath;
using System.Data;

namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	/// <summary>
	/// Execute SELECT sql command
	/// </summary>
	public sealed class SqlSelectTask : SqlCommand, ITask, IXmlSerializable {
		Project project;

		string into;
		string templatePath;

		string table;
		string command;

		ColumnCollection<ColumnMapping> columns;
		TaskCollection tasks;
		CriteriaCollection filter;

		#region Constructors
		/// <summary>
		/// Construct class saying what project they are
		/// </summary>
		/// <param name="project"></param>
		public SqlSelectTask(Project project) {
			if (project == null)
				throw new ArgumentNullException("project");

			this.project = project;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// XPath where to execute Tasks relatives to the table
		/// </summary>
		[XPathSpec(true)]
		public string Into {
			get { return into; }
			set { into = value; }
		}

		/// <summary>
		/// Template path for filter
		/// </summary>
		[XPathSpec(true)]
		public string TemplatePath {
			get { return templatePath; }
			set { templatePath = value; }
		}

		/// <summary>
		/// Table selector
		/// </summary>
		[VariableSpec]
		public string Table {
			get { return table; }
			set { table = value; }
		}

		/// <summary>
		/// Do the operation using a command (bypass filter)
		/// </summary>
		[VariableSpec]
		public string Command {
			get { return command; }
			set { command = value; }
		}

		/// <summary>
		/// Columns to return
		/// </summary>
		public ColumnCollection<ColumnMapping> Columns {
			get {
				if (columns == null)
					columns = new ColumnCollection<ColumnMapping>(project, "Columns");

				return columns;
			}
		}

		/// <summary>
		/// Actions to perform
		/// </summary>
		public TaskCollection Tasks {
			get {
				if (tasks == null)
					tasks = new TaskCollection("Perform", project);

				return tasks;
			}
		}

		/// <summary>
		/// Filter to perform sql operation on
		/// </summary>
		public CriteriaCollection Filter {
			get {
				if (filter == null)
					filter = new CriteriaCollection(project, "Where");

				return filter;
			}
		}
		#endregion

		#region ITask Members
		object ITask.Execute(Scope scope) {
			string connectionString;

			connectionString = scope.ExpandValue(Connection);

			if (string.IsNullOrEmpty(connectionString))
				throw new ScriptingException("Connection string is empty.");

			if (string.IsNullOrEmpty(command) && string.IsNullOrEmpty(table))
				throw new ScriptingException("Table or Command must be defined.");

			// Table wins when both are set; Command is used only when Table is empty, and in both
			// cases the filter's WHERE is appended.
			string sqlCommand = string.IsNullOrEmpty(table) ?
				SqlHelper.GetSelectSqlCommand(scope.ExpandValue(command), filter) :
				SqlHelper.GetSelectSqlCommand(scope.ExpandValue(table), columns, filter);

			List<OleDbParameter> parameters = new List<OleDbParameter>();

			// A null filter means no WHERE clause was built, so no parameters are added either.
			if (filter != null) {
				Scope newScope = scope;

				// With a TemplatePath, criterion values are evaluated in a scope cloned onto the
				// node that path selects from the current data node; without one they use the
				// caller's scope.
				if (!string.IsNullOrEmpty(templatePath)) {
					XPathNavigator templateForParameter = scope.DataNode.SelectSingleNode(templatePath, scope.NamespaceManager);
					newScope = scope.Clone(templateForParameter);
				}

				for (int p = 0; p < filter.Count; p++) {
					object value = null;

					if (filter[p].Value != null)
						value = filter[p].Value.Execute(newScope);

					// Parameter p binds the p-th ? that BuildFilter emitted, as OLE DB binds by
					// position.
					parameters.Add(SqlHelper.CreateDbParameter("@p" + p, value));
				}
			}

			// Disposing the reader also closes its connection, since SqlHelper opens it with
			// CloseConnection; the mapping receives the original scope, not the template scope.
			using (IDataReader reader = SqlHelper.ExecuteReader(connectionString, sqlCommand, parameters.ToArray()))
				ColumnMapping.ExecuteMapping(scope, templatePath, into, columns, tasks, reader);

			return null;
		}
		#endregion

		#region IXmlSerializable Members
		void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			writer.WriteStartElement("SqlSelect");
			writer.WriteAttributeString("Table", table);
			writer.WriteAttributeString("Command", command);

			writer.WriteAttributeString("Into", into);
			writer.WriteAttributeString("TemplatePath", templatePath);
			writer.WriteAttributeString("Connection", Connection);

			// Collections never touched are left out unless the Complete flag is set, in which
			// case the properties create empty ones to write.
			if ((columns != null) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
				Columns.XmlCompile(writer, options);

			if ((filter != null) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
				Filter.XmlCompile(writer, options);

			if ((tasks != null) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
				Tasks.XmlCompile(writer, options);

			writer.WriteEndElement();
		}

		void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
			// GetAttribute returns an empty string for a missing attribute, which is what the
			// IsNullOrEmpty checks in Execute rely on.
			table = xmlNavigator.GetAttribute("Table", "");
			into = xmlNavigator.GetAttribute("Into", "");
			templatePath = xmlNavigator.GetAttribute("TemplatePath", "");
			Connection = xmlNavigator.GetAttribute("Connection", "");
			Command = xmlNavigator.GetAttribute("Command", "");

			// Resetting to null drops anything from an earlier parse; only the child elements
			// present recreate their collections through the lazy properties.
			columns = null;
			filter = null;
			tasks = null;

			foreach (XPathNavigator childNavigator in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
				if (childNavigator.LocalName == "Columns") {
					Columns.XmlParse(childNavigator);
					continue;
				}
				if (childNavigator.LocalName == "Where") {
					Filter.XmlParse(childNavigator);
					continue;
				}
				if (childNavigator.LocalName == "Perform") {
					Tasks.XmlParse(childNavigator);
					continue;
				}
			}
		}
		#endregion
	}
}
