/*
 * Drives a DebugThread over small script projects. The Start handler runs the project, each
 * ExecuteCommand advances it, and the test reads the paused state right after through
 * CurrentTaskXPath, CurrentTaskResultAsString, GetVariables and Completed. Breakpoints are XPaths
 * into the project XML, and a breakpoint inside a loop matches on every pass.
 */
using System.ComponentModel;
using JALLELIX.PropertyBag;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Debugger;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class DebuggerTests
	{
		[Fact]
		public void StepsStopsAtBreakPointShowsVariablesAndContinues()
		{
			Project project = ScriptProjectTests.Load(@"<Project>
  <SetVariable Name='$(a)'><Value>1</Value></SetVariable>
  <SetVariable Name='$(b)'><Value>2</Value></SetVariable>
  <SetVariable Name='$(c)'><Value>3</Value></SetVariable>
</Project>");
			DebugThread debugger = new DebugThread();
			debugger.Start += delegate { project.Run(ScriptProjectTests.Data("<root/>")); };
			// Only the third SetVariable carries a breakpoint.
			debugger.SetBreakPoints(new string[] { "/Project/SetVariable[3]" });

			// The first StepInto pauses on the inner Value of the first SetVariable, whose result
			// is "1", before the SetVariable itself.
			debugger.ExecuteCommand(DebuggerCommandType.StepInto);
			Assert.Equal("/Project/SetVariable[1]/Value", debugger.CurrentTaskXPath);
			Assert.Equal("1", debugger.CurrentTaskResultAsString);

			// The next StepInto steps out to the enclosing SetVariable, and by then $(a) holds
			// "1".
			debugger.ExecuteCommand(DebuggerCommandType.StepInto);
			Assert.Equal("/Project/SetVariable[1]", debugger.CurrentTaskXPath);
			PropertyTable variables = debugger.GetVariables();
			Assert.Equal("1", TypeDescriptor.GetProperties(variables)["$(a)"].GetValue(variables));

			// StepOver moves over the whole next task rather than into its Value.
			debugger.ExecuteCommand(DebuggerCommandType.StepOver);
			Assert.Equal("/Project/SetVariable[2]", debugger.CurrentTaskXPath);

			// Run stops at the breakpoint without finishing; $(b) has been set by then.
			debugger.ExecuteCommand(DebuggerCommandType.Run);
			Assert.Equal("/Project/SetVariable[3]", debugger.CurrentTaskXPath);
			Assert.False(debugger.Completed);
			// Variables can be read through the table's indexer as well as through its
			// TypeDescriptor properties.
			Assert.Equal("2", debugger.GetVariables()["$(b)"]);

			// With no breakpoint left, Continue runs the script to its end.
			debugger.ExecuteCommand(DebuggerCommandType.Continue);
			Assert.True(debugger.Completed);
		}

		[Fact]
		public void FirstStepOverReportsTheTaskItPausedOn()
		{
			Project project = ScriptProjectTests.Load("<Project><SetVariable Name='$(a)'><Value>1</Value></SetVariable><SetVariable Name='$(b)'><Value>2</Value></SetVariable><SetVariable Name='$(c)'><Value>3</Value></SetVariable></Project>");
			DebugThread debugger = new DebugThread();
			debugger.Start += delegate { project.Run(ScriptProjectTests.Data("<root/>")); };

			// Without breakpoints, the first StepOver pauses on the first task itself, not on its
			// Value.
			debugger.ExecuteCommand(DebuggerCommandType.StepOver);
			Assert.Equal("/Project/SetVariable[1]", debugger.CurrentTaskXPath);
			debugger.ExecuteCommand(DebuggerCommandType.StepOver);
			Assert.Equal("/Project/SetVariable[2]", debugger.CurrentTaskXPath);
		}

		[Fact]
		public void BreakPointInALoopPausesOnEveryPass()
		{
			Project project = ScriptProjectTests.Load("<Project><ForEach Node='/r/i'><SetVariable Name='$(x)'><Value>eval::string(.)</Value></SetVariable></ForEach></Project>");
			DebugThread debugger = new DebugThread();
			debugger.Start += delegate { project.Run(ScriptProjectTests.Data("<r><i>a</i><i>b</i></r>")); };
			// The path has no index, so it matches the SetVariable on each ForEach pass.
			debugger.SetBreakPoints(new string[] { "/Project/ForEach/SetVariable" });

			debugger.ExecuteCommand(DebuggerCommandType.Continue);
			// First pass, item "a"; the next Continue stops on the second pass with "b", and a
			// third finishes because no items remain.
			Assert.Equal("a", debugger.CurrentTaskResultAsString);
			debugger.ExecuteCommand(DebuggerCommandType.Continue);
			Assert.Equal("b", debugger.CurrentTaskResultAsString);
			debugger.ExecuteCommand(DebuggerCommandType.Continue);
			Assert.True(debugger.Completed);
		}
	}
}
