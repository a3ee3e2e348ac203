/*
 * Runs a free-text SQL command over OLE DB and returns either the affected row count or, when
 * IsScalar is set, the first column of the first row. With IgnoreErrors set, a failure while
 * executing is swallowed and 0 is returned instead. XmlCompile and XmlParse map the task to a
 * SqlExec element whose text content is the command.
 */
using System;
using System.Data.OleDb;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	/// <summary>
	/// Execute SQL command on a database
	/// </summary>
	public sealed class SqlExecTask : SqlCommand, ITask, IXmlSerializable {
		string command;
		bool ignoreErrors;
		bool isScalar;

		#region Public Properties
		/// <summary>
		/// Command to execute on the database
		/// </summary>
		[VariableSpec]
		public string Command {
			get { return command; }
			set { command = value; }
		}

		/// <summary>
		/// Ignore errors using the database
		/// </summary>
		public bool IgnoreErrors {
			get { return ignoreErrors; }
			set { ignoreErrors = value; }
		}

		/// <summary>
		/// Command is a scalar command? (return value)
		/// </summary>
		public bool IsScalar {
			get { return isScalar; }
			set { isScalar = value; }
		}
		#endregion

		#region ITask Members
		object ITask.Execute(Scope scope) {
			string connectionString = scope.ExpandValue(Connection);

			if (string.IsNullOrEmpty(connectionString))
				throw new ScriptingException("Connection string is empty.");

			string command = scope.ExpandValue(this.command);

			// An empty command after expansion skips the database entirely and returns 0.
			if (!string.IsNullOrEmpty(command)) {
				using (OleDbConnection connection = new OleDbConnection()) {
					connection.ConnectionString = connectionString;

					using (OleDbCommand sqlCommand = new OleDbCommand(command, connection)) {
						// Open sits outside the try, so a failure to connect propagates even when
						// IgnoreErrors is true.
						connection.Open();

						try {
							if (!this.isScalar)
								return sqlCommand.ExecuteNonQuery();
							else
								return sqlCommand.ExecuteScalar();
						}
						catch (Exception) {
							if (!this.ignoreErrors)
								throw;
						}
					}
				}
			}
			return 0;
		}
		#endregion

		#region IXmlSerializable Members
		void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteStartElement("SqlExec");
			writer.WriteAttributeString("Connection", Connection);

			// False flags are omitted unless Complete output is asked for, and XmlParse reads a
			// missing flag back as false.
			if ((this.ignoreErrors == true) || (options == XmlSerializationOptions.Complete))
				writer.WriteAttributeString("IgnoreErrors", ignoreErrors.ToString());

			if ((this.isScalar == true) || (options == XmlSerializationOptions.Complete))
				writer.WriteAttributeString("IsScalar", isScalar.ToString());

			writer.WriteCData(command);
			writer.WriteEndElement();
		}

		void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
			if (xmlNavigator == null)
				throw new ArgumentNullException("xmlNavigator");

			Connection = xmlNavigator.GetAttribute("Connection", "");

			string ignoreErrorsAttribute = xmlNavigator.GetAttribute("IgnoreErrors", "");

			// Boolean.Parse accepts True or False in any case, matching what bool.ToString writes,
			// and throws on anything else; a missing attribute resets the flag rather than keeping
			// an earlier value.
			if (!string.IsNullOrEmpty(ignoreErrorsAttribute))
				this.ignoreErrors = Boolean.Parse(ignoreErrorsAttribute);
			else
				this.ignoreErrors = false;

			string isScalarAttribute = xmlNavigator.GetAttribute("IsScalar", "");

			if (!string.IsNullOrEmpty(isScalarAttribute))
				this.isScalar = Boolean.Parse(isScalarAttribute);
			else
				this.isScalar = false;

			// Value is the element's concatenated text, which is how the CDATA section written by
			// XmlCompile comes back.
			this.command = xmlNavigator.Value;
		}
		#endregion
	}
}
