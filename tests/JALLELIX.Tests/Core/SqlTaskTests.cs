/*
 * Checks how SqlSelectTask and SqlUpdateTask turn script criteria into OLE DB SQL. A script
 * project is loaded, and its tasks' columns and filters are passed to the statement builders on
 * the SqlHelper type through reflection. Each criteria value is then evaluated against a scope,
 * giving the values bound to each "?" in the order the placeholders appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.Sql;
using Xunit;

namespace JALLELIX.Tests.Core
{
	// Mono has no OLE DB, so the SQL tasks are followed up to the statement and parameters they
	// hand to OleDbCommand.
	public class SqlTaskTests
	{
		/// <summary>
		/// Looked up by name through reflection; passing true makes a missing type throw when the
		/// class first initialises, rather than leaving the field null.
		/// </summary>
		static readonly Type SqlHelper = typeof(SqlSelectTask).Assembly.GetType("JALLELIX.Xml.Scripting.Tasks.Sql.SqlHelper", true);

		/// <summary>
		/// The parameter-type array picks one static overload exactly, and null is the target
		/// because the method is static; an unmatched signature makes GetMethod return null and the
		/// Invoke call throw.
		/// </summary>
		static object Call(string method, Type[] types, params object[] args)
		{
			return SqlHelper.GetMethod(method, types).Invoke(null, args);
		}

		[Fact]
		public void SelectAndUpdateBuildStatementAndParametersFromScriptCriteria()
		{
			Project project = ScriptProjectTests.Load(@"<Project>
  <SqlSelect Connection='Provider=SQLOLEDB' Table='Customers'>
    <Columns><Column Name='ID'/><Column Name='NAME'/></Columns>
    <Where>
      <Criteria Name='NAME' Comparison='Like'><Value>A%</Value></Criteria>
      <Criteria Name='AGE' Comparison='GreaterOrEqual' Condition='Or'><Value Target='Integer'>$(age)</Value></Criteria>
      <Criteria Name='CITY'><Value>::/root/city/@name</Value></Criteria>
    </Where>
  </SqlSelect>
  <SqlUpdate Connection='Provider=SQLOLEDB' Table='Customers'>
    <Columns><Column Name='NAME'><Value>Bea</Value></Column></Columns>
    <Where><Criteria Name='ID'><Value Target='Integer'>7</Value></Criteria></Where>
  </SqlUpdate>
</Project>");
			Hashtable variables = new Hashtable();
			variables["$(age)"] = "30";
			// A fresh Project is run only to get a Scope holding $(age) and the data document, so
			// that "$(age)" and the "::/root/city/@name" path can be evaluated.
			Scope scope = new Project().Run(variables, ScriptProjectTests.Data("<root><city name='Izmir'/></root>"));
			SqlSelectTask select = (SqlSelectTask)project.Tasks[0];
			SqlUpdateTask update = (SqlUpdateTask)project.Tasks[1];

			// A criteria's Condition is the connector written after it, not before: NAME has the
			// default and is followed by AND, while AGE carries Or and is followed by OR. CITY has
			// no Comparison and comes out as "=".
			Assert.Equal("SELECT ID,NAME FROM Customers WHERE  ( NAME LIKE  ?  AND AGE >=  ?  OR CITY =  ?  ) ",
				Call("GetSelectSqlCommand", new[] { typeof(string), typeof(ColumnCollection<ColumnMapping>), typeof(JALLELIX.Xml.Scripting.CriteriaCollection) }, "Customers", select.Columns, select.Filter));
			Assert.Equal("UPDATE Customers SET NAME = ? WHERE  ( ID =  ?  ) ",
				Call("GetUpdateSqlCommand", new[] { typeof(string), typeof(ColumnCollection<Column>), typeof(JALLELIX.Xml.Scripting.CriteriaCollection) }, "Customers", update.Columns, update.Filter));

			// The values bound to the "?" placeholders, in order (OleDbParameter itself is not implemented on Mono).
			List<object> values = new List<object>();
			// Filter is enumerated in declaration order, which matches the order of the
			// placeholders in the SELECT above.
			foreach (JALLELIX.Xml.Scripting.Criteria criteria in select.Filter)
			{
				values.Add(criteria.Value.Execute(scope));
			}
			// The Integer target turns "30" into the int 30, and the "::" path reads the city's
			// name attribute from the data, giving "Izmir".
			Assert.Equal(new object[] { "A%", 30, "Izmir" }, values.ToArray());
			Assert.Equal("Bea", update.Columns[0].Value.Execute(scope));
		}
	}
}
