/*
 * Runs script projects loaded from XML against an XmlDocument and a table of variables, then
 * checks the returned Scope (return value and variables) and the changes made to the data
 * document. Load and Data are internal helpers that DebuggerTests and MailFtpTests use too. The
 * tests cover the task families, writing a project out and reading it back, value conversions, how
 * Break and Return end loops, and how task aliases are resolved. Scripts run their tasks in order,
 * so the checked values depend on which tasks ran before others.
 */
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class ScriptProjectTests
	{
		/// <summary>
		/// Deserializes the project XML into a new Project; shared with the other script test
		/// classes.
		/// </summary>
		internal static Project Load(string xml)
		{
			Project project = new Project();
			XmlHelper.Deserialize(xml, project);
			return project;
		}

		internal static XmlDocument Data(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return document;
		}

		[Fact]
		public void RunsTaskFamiliesOnDataAndVariables()
		{
			// A temporary file for WriteLine and ReadLines, deleted in finally.
			string file = Path.GetTempFileName();
			try
			{
				Project project = Load(@"<Project>
  <SetVariable Name='$(sum)'><Value Target='Decimal'>0</Value></SetVariable>
  <ForEach Node='/root/items/item'>
    <SetVariable Name='$(sum)'><Math Operator='Add'><Value>$(sum)</Value><Value>eval::number(.)</Value></Math></SetVariable>
  </ForEach>
  <SetVariable Name='$(i)'><Value Target='Integer'>0</Value></SetVariable>
  <While>
    <Condition><Less><Value>$(i)</Value><Value Target='Integer'>3</Value></Less></Condition>
    <Perform>
      <SetVariable Name='$(i)'><Math Operator='Add'><Value>$(i)</Value><Value>1</Value></Math></SetVariable>
      <Insert Into='/root/out'><n/></Insert>
    </Perform>
  </While>
  <SetVariable Name='$(big)'><Value>?</Value></SetVariable>
  <If>
    <Then><Condition><Greater><Value>$(sum)</Value><Value>50</Value></Greater></Condition><Perform><SetVariable Name='$(big)'><Value>yes</Value></SetVariable></Perform></Then>
    <Else><Condition><Value Target='Bool'>true</Value></Condition><Perform><SetVariable Name='$(big)'><Value>no</Value></SetVariable></Perform></Else>
  </If>
  <SetVariable Name='$(s)'><StringConcat><Value>a-</Value><StringReplace OldValue='x' NewValue='y'><Value>xx</Value></StringReplace></StringConcat></SetVariable>
  <SetVariable Name='$(d)'><DateTimeAdd Part='Day'><Value>2024-01-31</Value><Value>1</Value></DateTimeAdd></SetVariable>
  <Set Node='/root/items/item[1]'><Value>10</Value></Set>
  <Delete Node='/root/items/item[2]'/>
  <SetVariable Name='$(count)'><Select Node='/root/items/item' Aggregation='Count'/></SetVariable>
  <SetVariable Name='$(t)'><Transform Data='::/root/items' ReturnType='OuterXml'><StyleSheet><![CDATA[<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output omit-xml-declaration='yes'/><xsl:template match='/'><total><xsl:value-of select='sum(//item)'/></total></xsl:template></xsl:stylesheet>]]></StyleSheet></Transform></SetVariable>
  <SetVariable Name='$(tx)'><Transform Data='::/root/items'><StyleSheet><![CDATA[<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:template match='/'><total><xsl:value-of select='sum(//item)'/></total></xsl:template></xsl:stylesheet>]]></StyleSheet></Transform></SetVariable>
  <SetVariable Name='$(tt)'><Transform Data='::/root/items'><StyleSheet><![CDATA[<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output omit-xml-declaration='yes'/><xsl:template match='/'><xsl:value-of select='sum(//item)'/></xsl:template></xsl:stylesheet>]]></StyleSheet></Transform></SetVariable>
  <SetVariable Name='$(h)'><Hash><Value>abc</Value></Hash></SetVariable>
  <WriteLine Path='$(file)' Append='false'><Value>$(s)</Value></WriteLine>
  <SetVariable Name='$(read)'><Value>-</Value></SetVariable>
  <ReadLines Path='$(file)' LineVariable='$(line)'><SetVariable Name='$(read)'><Value>$(line)</Value></SetVariable></ReadLines>
  <Return><Value>$(sum)</Value></Return>
</Project>");
				// Items 3, 4 and 5; the script changes the first and deletes the second.
				XmlDocument data = Data("<root><items><item>3</item><item>4</item><item>5</item></items><out/></root>");
				Hashtable variables = new Hashtable();
				variables["$(file)"] = file;

				Scope scope = project.Run(variables, data);

				// 3 + 4 + 5 = 12, a decimal because $(sum) starts with Target Decimal; the ForEach
				// runs before the Set, so the item changed to 10 is not counted.
				Assert.Equal(12m, scope.ReturnValue);
				// The While loop runs with $(i) at 0, 1 and 2, and inserts one n element each
				// time.
				Assert.Equal(3, data.SelectNodes("/root/out/n").Count);
				// 12 is not greater than 50, so the Else branch, whose condition is true, sets
				// "no".
				Assert.Equal("no", scope.Variables["$(big)"]);
				// StringReplace turns "xx" into "yy", and StringConcat puts "a-" in front.
				Assert.Equal("a-yy", scope.Variables["$(s)"]);
				// 31 January plus one day crosses into February.
				Assert.Equal(new System.DateTime(2024, 2, 1), scope.Variables["$(d)"]);
				Assert.Equal("10", data.SelectSingleNode("/root/items/item[1]").InnerText);
				// After the Delete, two of the three items are left.
				Assert.Equal(2, scope.Variables["$(count)"]);
				// The transforms run after the Set and Delete, so the items are 10 and 5 and the
				// sum is 15; with ReturnType OuterXml the result is the markup as a string.
				Assert.Equal("<total>15</total>", scope.Variables["$(t)"]);
				// Without ReturnType the result is an XPathNavigator over the output.
				Assert.Equal("15", Assert.IsAssignableFrom<XPathNavigator>(scope.Variables["$(tx)"]).SelectSingleNode("total").Value);
				// A stylesheet that outputs no element yields only the text.
				Assert.Equal("15", scope.Variables["$(tt)"]);
				Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", scope.Variables["$(h)"]);
				// WriteLine with Append false leaves only "a-yy", and ReadLines sets $(read) from
				// each line, ending with that one.
				Assert.Equal("a-yy", scope.Variables["$(read)"]);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void TasksReadAndWriteTheirOwnXml()
		{
			string file = Path.GetTempFileName();
			try
			{
				Project project = Load(@"<Project>
  <SetVariable Name='$(c)'><Character Type='Custom'>&amp;</Character></SetVariable>
  <WriteLine Path='$(file)'><Value>a</Value></WriteLine>
  <File Path='$(file)'><Value>b</Value></File>
</Project>");
				// Written out and loaded again, so the run checks what each task writes to and
				// reads from its own XML.
				Project copy = Load(XmlHelper.Serialize(project));
				// Starts with "0" so the result shows whether the tasks add to the file or replace
				// it.
				File.WriteAllText(file, "0");
				Hashtable variables = new Hashtable();
				variables["$(file)"] = file;

				Scope scope = copy.Run(variables, Data("<root/>"));

				// The &amp; entity in the project XML gives a Custom character of "&".
				Assert.Equal("&", scope.Variables["$(c)"]);
				// "0a", a newline, then "b": WriteLine without Append adds its line with a
				// newline, and File then adds "b" with no newline.
				Assert.Equal("0a" + System.Environment.NewLine + "b", File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ComparisonsAggregatesAndInsertsTakeShortsNullsVariablePathsAndNamespaces()
		{
			Project project = Load(@"<Project>
  <SetVariable Name='$(greater)'><Greater><Value>$(five)</Value><Value>$(two)</Value></Greater></SetVariable>
  <SetVariable Name='$(less)'><Less><Value>$(two)</Value><Value>$(five)</Value></Less></SetVariable>
  <SetVariable Name='$(max)'><Select Node='$(p)' Aggregation='Max'/></SetVariable>
  <SetVariable Name='$(min)'><Select Node='/root/none' Aggregation='Min'/></SetVariable>
  <SetVariable Name='$(equal)'><Equals><Value>$(db)</Value><Value>$(unset)</Value></Equals></SetVariable>
  <Insert Into='/root/out'><i xmlns='urn:x'>$(v)</i></Insert>
</Project>");
			XmlDocument data = Data("<root><items><item>3</item><item>7</item><item>5</item></items><out/></root>");
			Hashtable variables = new Hashtable();
			// Short values: the comparisons below must handle them (5 > 2 and 2 < 5).
			variables["$(five)"] = (short)5;
			variables["$(two)"] = (short)2;
			variables["$(p)"] = "/root/items/item";
			variables["$(db)"] = System.DBNull.Value;
			variables["$(v)"] = "x";

			Scope scope = project.Run(variables, data);

			Assert.Equal(true, scope.Variables["$(greater)"]);
			Assert.Equal(true, scope.Variables["$(less)"]);
			// The node path comes from a variable; the largest of 3, 7 and 5 comes back as the
			// decimal 7.
			Assert.Equal(7m, scope.Variables["$(max)"]);
			// Min over a path that matches nothing gives 0 rather than null.
			Assert.Equal(0m, scope.Variables["$(min)"]);
			// DBNull and a variable that was never set compare as equal.
			Assert.Equal(true, scope.Variables["$(equal)"]);
			XmlNode inserted = data.SelectSingleNode("/root/out/*");
			// The inserted element keeps its own namespace, and $(v) is replaced by "x" in its
			// text.
			Assert.Equal("urn:x", inserted.NamespaceURI);
			Assert.Equal("x", inserted.InnerText);
		}

		[Fact]
		public void BreakInAGroupEndsOnlyItsLoopAndReturnInAGroupInsideTryInALoopEndsTheScript()
		{
			Project project = Load(@"<Project>
  <SetVariable Name='$(n)'><Value Target='Integer'>0</Value></SetVariable>
  <While>
    <Condition><Value Target='Bool'>true</Value></Condition>
    <Perform><SetVariable Name='$(n)'><Math Operator='Add'><Value>$(n)</Value><Value>1</Value></Math></SetVariable><Group><Break/><SetVariable Name='$(g)'><Value>ran</Value></SetVariable></Group></Perform>
  </While>
  <ForEach Node='/r/i'><Try><Tasks><Group><Return><Value>eval::string(.)</Value></Return><SetVariable Name='$(g)'><Value>ran</Value></SetVariable></Group></Tasks></Try></ForEach>
  <SetVariable Name='$(after)'><Value>ran</Value></SetVariable>
</Project>");

			// Runs without a variables table: the script starts with no variables set.
			Scope scope = project.Run(Data("<r><i>a</i><i>b</i></r>"));

			// Return on the first ForEach item ends the whole script with "a", even from inside a
			// Group inside a Try.
			Assert.Equal("a", scope.ReturnValue);
			// Break leaves the endless While after the first add; the sum is the decimal 1.
			Assert.Equal(1m, scope.Variables["$(n)"]);
			// The tasks after Break and after Return in their Groups never run.
			Assert.Null(scope.Variables["$(g)"]);
			Assert.Null(scope.Variables["$(after)"]);
		}

		/// <summary>
		/// Its only constructor takes a string, which CreateTask does not find.
		/// </summary>
		public class OddTask
		{
			public OddTask(string text)
			{
			}
		}

		[Fact]
		public void RegisteredAliasesCreateTheirTasksAndUnknownOnesGiveTheResourceMessage()
		{
			Project project = new Project();
			// Built-in aliases resolve to their task types on a new Project without any
			// registration.
			Assert.IsType<JALLELIX.Xml.Scripting.Tasks.ReturnTask>(project.CreateTask("Return"));
			Assert.IsType<JALLELIX.Xml.Scripting.Tasks.SAP.BAPITask>(project.CreateTask("BAPI"));

			ScriptingException error = Assert.Throws<ScriptingException>(() => project.CreateTask("NoSuchTask"));
			Assert.Equal("The task 'NoSuchTask' has not been registered.", error.Message);

			project.RegisterTask("Odd", typeof(OddTask));
			// Registering the alias works, but creating the task then fails with the constructor
			// message.
			error = Assert.Throws<ScriptingException>(() => project.CreateTask("Odd"));
			Assert.Equal("Task 'Odd' constructor could not be found.", error.Message);
		}
	}
}
