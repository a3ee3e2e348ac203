/*
 * Builds parameterized SQL text for the table tasks and executes it over OLE DB. The
 * Get...SqlCommand methods emit ? placeholders, with the shared BuildFilter writing the WHERE
 * criteria, and CreateDbParameter turns each evaluated value into a typed parameter; callers must
 * add parameters in placeholder order because OLE DB binds by position. ExecuteNonQuery and
 * ExecuteReader then open a connection, prepare the command and run it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Data;

namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	internal static class SqlHelper {
		public static int ExecuteNonQuery(string connectionString, string sqlCommand, OleDbParameter[] parameters) {
			using (OleDbConnection connection = new OleDbConnection()) {
				connection.ConnectionString = connectionString;

				using (OleDbCommand command = new OleDbCommand(sqlCommand, connection)) {
					command.Parameters.AddRange(parameters);

					// Prepare needs an open connection and rejects variable-length parameters
					// whose Size is zero, which is why CreateDbParameter sets Size for strings and
					// nulls.
					connection.Open();
					command.Prepare();

					return command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// The connection is not disposed here; CloseConnection closes it when the returned reader
		/// is closed, so the caller must dispose the reader.
		/// </summary>
		public static IDataReader ExecuteReader(string connectionString, string sqlCommand, OleDbParameter[] parameters) {
			OleDbConnection connection = new OleDbConnection();
			connection.ConnectionString = connectionString;

			OleDbCommand command = new OleDbCommand(sqlCommand, connection);
			command.Parameters.AddRange(parameters);

			connection.Open();
			command.Prepare();

			return command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// Wraps the criteria in parentheses and joins each to the previous one with the preceding
		/// criterion's Condition, so the first gets no connector when called with None. Criteria a
		/// Equal (Condition And) then b Greater yield roughly ( a = ? AND b &gt; ? ). The last
		/// criterion's Condition is returned.
		/// </summary>
		static BooleanOperation BuildFilter(StringBuilder builder, CriteriaCollection filter, BooleanOperation lastOperator) {
			builder.Append(" ( ");

			foreach (Criteria criteria in filter) {
				switch (lastOperator) {
					case BooleanOperation.And:
						builder.Append(" AND ");
						break;
					case BooleanOperation.Or:
						builder.Append(" OR ");
						break;
				}

				builder.Append(criteria.Name);

				switch (criteria.Comparison) {
					case CompareOperation.Different:
						builder.Append(" <> ");
						break;
					case CompareOperation.Equal:
						builder.Append(" = ");
						break;
					case CompareOperation.Greater:
						builder.Append(" > ");
						break;
					case CompareOperation.GreaterOrEqual:
						builder.Append(" >= ");
						break;
					case CompareOperation.Less:
						builder.Append(" < ");
						break;
					case CompareOperation.LessOrEqual:
						builder.Append(" <= ");
						break;
					case CompareOperation.Like:
						builder.Append(" LIKE ");
						break;
					case CompareOperation.NotLike:
						builder.Append(" NOT LIKE ");
						break;
				}

				builder.Append(" ? ");

				lastOperator = criteria.Condition;
			}

			builder.Append(" ) ");

			return lastOperator;
		}

		public static string GetDeleteSqlCommand(string table, CriteriaCollection filter) {
			StringBuilder builder = new StringBuilder();

			builder.Append("DELETE FROM ");
			builder.Append(table);

			if ((filter != null) && (filter.Count > 0)) {
				builder.Append(" WHERE ");
				BuildFilter(builder, filter, BooleanOperation.None);
			}

			return builder.ToString();
		}

		public static string GetUpdateSqlCommand(string table, ColumnCollection<Column> columns, CriteriaCollection filter) {
			StringBuilder builder = new StringBuilder();

			builder.Append("UPDATE ");
			builder.Append(table);
			builder.Append(" SET ");

			bool addComma = false;

			// For columns a and b this produces UPDATE T SET a = ?,b = ?, and any WHERE
			// placeholders follow, so SET parameters must come before filter parameters.
			foreach (Column column in columns) {
				if (addComma)
					builder.Append(",");

				builder.Append(column.Name);
				builder.Append(" = ?");

				addComma = true;
			}

			if ((filter != null) && (filter.Count > 0)) {
				builder.Append(" WHERE ");
				BuildFilter(builder, filter, BooleanOperation.None);
			}

			return builder.ToString();
		}

		public static string GetInsertSqlCommand(string table, ColumnCollection<Column> columns) {
			StringBuilder builder = new StringBuilder();

			builder.Append("INSERT INTO ");
			builder.Append(table);
			builder.Append(" (");

			string comma = string.Empty;

			// Names and placeholders are built in two passes over the same collection, so columns
			// a and b give INSERT INTO T (a,b) VALUES(?,?) and parameter p binds column p.
			foreach (Column column in columns) {
				builder.Append(comma);
				builder.Append(column.Name);

				comma = ",";
			}

			builder.Append(") VALUES(");

			comma = string.Empty;

			foreach (Column column in columns) {
				builder.Append(comma);
				builder.Append("?");

				comma = ",";
			}

			builder.Append(")");

			return builder.ToString();
		}

		public static string GetSelectSqlCommand(string table, ColumnCollection<ColumnMapping> columns, CriteriaCollection filter) {
			StringBuilder builder = new StringBuilder();
			builder.Append("SELECT ");

			string comma = string.Empty;

			foreach (Column column in columns) {
				builder.Append(comma);
				builder.Append(column.Name);

				comma = ",";
			}

			builder.Append(" FROM ");
			builder.Append(table);

			// The column list is built here, and the WHERE handling is shared with the
			// free-command overload.
			return GetSelectSqlCommand(builder.ToString(), filter);
		}

		public static string GetSelectSqlCommand(string command, CriteriaCollection filter) {
			StringBuilder builder = new StringBuilder();
			builder.Append(command);

			if ((filter != null) && (filter.Count > 0)) {
				builder.Append(" WHERE ");
				BuildFilter(builder, filter, BooleanOperation.None);
			}

			return builder.ToString();
		}

		public static OleDbParameter CreateDbParameter(string parameterName, object value) {
			OleDbParameter dataParameter = new OleDbParameter(parameterName, value);

			// A null value is sent as DBNull typed as a one-character string so that Prepare sees
			// a non-zero size.
			if (value == null) {
				dataParameter.OleDbType = OleDbType.VarWChar;
				dataParameter.Value = DBNull.Value;
				dataParameter.Size = 1;
			}
			else {
				Type type = value.GetType();

				if (type == typeof(string)) {
					dataParameter.OleDbType = OleDbType.VarWChar;
					// The size is the character count, e.g. 3 for abc; an empty string gets -1
					// instead of zero.
					dataParameter.Size = ((string)value).Length;

					if (dataParameter.Size == 0)
						dataParameter.Size = -1;
				}
				else if (type == typeof(int)) {
					dataParameter.OleDbType = OleDbType.Integer;
				}
				else if (type == typeof(DateTime)) {
					dataParameter.OleDbType = OleDbType.Date;
				}
				else if (type.IsEnum) {
					dataParameter.OleDbType = OleDbType.Integer;
				}
				else if ((type == typeof(decimal)) ||
							(type == typeof(float))) {
					dataParameter.OleDbType = OleDbType.Decimal;
					dataParameter.Precision = 18;
					dataParameter.Scale = 2;
				}
				else if (type == typeof(bool)) {
					dataParameter.OleDbType = OleDbType.Boolean;
				}
				else if (type == typeof(Guid)) {
					dataParameter.OleDbType = OleDbType.Guid;
				}
				else if (type == typeof(byte[])) {
					dataParameter.OleDbType = OleDbType.Binary;
					dataParameter.Size = ((byte[])value).Length;
				}
				else {
					// Types are matched exactly, so values such as long or double end up here and
					// raise an error.
					throw new ScriptingException(Strings.UnknownDataType);
				}
			}

			return dataParameter;
		}
	}
}
