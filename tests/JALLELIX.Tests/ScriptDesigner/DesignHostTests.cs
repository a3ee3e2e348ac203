/*
 * Tests the XmlScript designer as a form holding a DesignHost, inside Ui.Run. Open loads a script
 * into a Project and hands it to the designer. The tests then act on named child controls found
 * with Ui.Find (the diagram, task tree, property grid, code tab, command bars and debugger panel)
 * and check the diagram, the editing project and the dirty flag. Where a result matters, Run saves
 * the designer's project to XML, loads it again and runs it against a fixed order, so the checks
 * cover what would be saved. Activate raises Idle so the command manager updates the bars before
 * any button's state is read.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using JALLELIX.Tests.WinForms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Windows.Forms.Designer.XmlScript;
using JALLELIX.Windows.Forms.Designer.XmlScript.Tasks;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Debugger;
using ILOG.Diagrammer;
using Xunit;

namespace JALLELIX.Tests.ScriptDesigner
{
	/// <summary>
	/// The script designer as a program hosts it: a DesignHost in a form, editing a script project.
	/// </summary>
	[Collection("WinForms")]
	public class DesignHostTests
	{
		const string Script = @"<Project>
  <SetVariable Name='$(total)'><Value Target='Decimal'>0</Value></SetVariable>
  <ForEach Node='/order/line'>
    <SetVariable Name='$(total)'>
      <Math Operator='Add'><Value>$(total)</Value><Value>eval::number(@price)</Value></Math>
    </SetVariable>
  </ForEach>
  <Return><Value>$(total)</Value></Return>
</Project>";

		/// <summary>
		/// Two lines priced 2.5 and 4, which the filtered XPaths in the tests narrow down to 4 or
		/// 2.5.
		/// </summary>
		const string Order = "<order><line price='2.5'/><line price='4'/></order>";

		class Host : FormBase
		{
			public readonly DesignHost Designer = new DesignHost();

			public Host()
			{
				Designer.Dock = DockStyle.Fill;
				Controls.Add(Designer);
				ClientSize = new System.Drawing.Size(900, 600);
			}
		}

		static Host Open(string script = Script)
		{
			Host host = new Host();
			Project project = new Project();
			// The designer gets the project only through SetProperties; the tests read it back
			// with UpdateProperties or EditingProject.
			XmlHelper.Deserialize(script, project);
			host.Designer.SetProperties(project);
			return host;
		}

		static T Find<T>(Control parent, string name) where T : Control
		{
			return Ui.Find<T>(parent, name);
		}

		static GraphicObject[] TaskBoxes(Diagram diagram)
		{
			// Only the objects that stand for tasks, in the order the content holds them, which
			// the first test checks is script order.
			return diagram.Content.Objects.Where(o => o is ITaskGraphic).ToArray();
		}

		static object Run(Project project)
		{
			Project saved = new Project();
			// A serialise-and-load round trip, so the run uses the XML that would be saved rather
			// than the live object.
			XmlHelper.Deserialize(XmlHelper.Serialize(project), saved);
			XmlDocument order = new XmlDocument();
			order.LoadXml(Order);
			return saved.Run(order).ReturnValue;
		}

		/// <summary>
		/// Shows the host with the control active and lets the command manager update the bars.
		/// </summary>
		static void Activate(Host host, Control control)
		{
			host.Show();
			host.ActiveControl = control;
			// Raised by hand, since no message loop goes idle between the steps of a test.
			Application.RaiseIdle(System.EventArgs.Empty);
		}

		static ToolStripButton Button(Control host, string bar, int index)
		{
			// The index counts only ToolStripButtons, skipping separators and other item kinds.
			return Find<ToolStrip>(host, bar).Items.OfType<ToolStripButton>().ElementAt(index);
		}

		static string NodeOfForEach(Diagram diagram)
		{
			// Single throws unless the diagram holds exactly one ForEach box.
			return diagram.Content.Objects.OfType<ForEachTaskBox>().Single().NodeBox.Description.Text;
		}

		[Fact]
		public void ShowsTheTasksAsBoxesAndInTheTaskTree()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					Diagram diagram = Find<Diagram>(host, "diagram");
					Assert.IsType<ProjectBox>(diagram.Content);
					GraphicObject[] boxes = TaskBoxes(diagram);
					// Three boxes, one per top-level task, named as the script writes them.
					Assert.Equal(new[] { "SetVariable", "ForEach", "Return" }, boxes.Select(b => Factory.GetTaskName(((ITaskGraphic)b).Task)));
					Assert.IsType<ForEachTaskBox>(boxes[1]);
					Assert.Equal("/order/line", ((ForEachTaskBox)boxes[1]).NodeBox.Description.Text);

					TaskTree tree = Find<TaskTree>(host, "taskTree");
					host.Show();
					TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
					root.Expand();
					Assert.Equal("Project", root.Text);
					Assert.Equal(new[] { "SetVariable", "ForEach", "Return" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));

					// Selecting a tree node must select the same task's box in the diagram.
					tree.SelectedNode = root.Nodes[1];
					Assert.Same(boxes[1], diagram.Selection.PrimarySelection);
				}
			});
		}
	

		[Fact]
		public void AddsATaskFromTheTaskList()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					Diagram diagram = Find<Diagram>(host, "diagram");
					Activate(host, diagram);
					// Registered before the click so the handler is ready when the dialog opens;
					// it picks DebugOutput and closes with OK.
					Ui.WhenShown<NewTaskDialog>(dialog =>
					{
						ListViewItem item = Find<TaskListView>(dialog, "taskListView1").Items.Cast<ListViewItem>().Single(i => i.Text == "DebugOutput");
						item.Selected = true;
						dialog.DialogResult = DialogResult.OK;
					});
					// Index 0 of commandBar is the button that opens the new-task dialog.
					ToolStripButton add = Button(host, "commandBar", 0);
					Assert.True(add.Enabled);
					add.PerformClick();

					Assert.Equal("DebugOutput", Factory.GetTaskName(((ITaskGraphic)TaskBoxes(diagram).Last()).Task));
					// Three tasks from Script plus the added one.
					Assert.Equal(4, host.Designer.EditingProject.Tasks.Count);
					Assert.True(host.Designer.IsDirty);
				}
			});
		}

		[Fact]
		public void InsertsATemplateFromTheTemplatesDropDown()
		{
			string templates = System.IO.Path.GetTempFileName();
			// One template, Mark, whose script is a single Insert task.
			System.IO.File.WriteAllText(templates, "<TemplateList><Template Name='Mark'><Script><Insert Into='/order'><marked/></Insert></Script></Template></TemplateList>");
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					host.Designer.TemplateFilePath = templates;
					Diagram diagram = Find<Diagram>(host, "diagram");
					TaskTree tree = Find<TaskTree>(host, "taskTree");
					Activate(host, tree);
					tree.SelectedNode = tree.Nodes[0];
					tree.ContextMenuStrip.Show(tree, 0, 0);
					// The one menu item with a drop-down holds the templates read from
					// TemplateFilePath.
					ToolStripMenuItem list = tree.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.HasDropDownItems);
					list.ShowDropDown();
					list.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Mark").PerformClick();

					Assert.Equal("Insert", Factory.GetTaskName(((ITaskGraphic)TaskBoxes(diagram).Last()).Task));
					Assert.True(host.Designer.IsDirty);
				}
			});
			System.IO.File.Delete(templates);
		}

		[Fact]
		public void EditsAPropertyInTheGridAndSavesXmlThatRuns()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					Diagram diagram = Find<Diagram>(host, "diagram");
					PropertyGrid grid = Find<PropertyGrid>(host, "propertyGrid");
					host.Show();
					diagram.Selection.ClearSelection();
					// Index 1 is the ForEach box.
					diagram.Selection.AddSelectedObject(TaskBoxes(diagram)[1]);

					GridItem root = grid.SelectedGridItem;
					while (root.Parent != null)
						root = root.Parent;
					// Looks for "Node" among the root's children and grandchildren, since the grid
					// may group properties under categories.
					GridItem node = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>().Concat(new[] { c })).Single(i => i.Label == "Node");
					Assert.Equal("/order/line", node.Value);
					// Set through the descriptor on the grid's selected object, as an edit in the
					// grid would be.
					node.PropertyDescriptor.SetValue(grid.SelectedObject, "/order/line[@price > 3]");

					Assert.Equal("/order/line[@price > 3]", NodeOfForEach(diagram));
					// Only the line priced 4 passes [@price > 3], so the saved script returns 4.
					Assert.Equal(4m, System.Convert.ToDecimal(Run(host.Designer.UpdateProperties())));
				}
			});
		}
	

		[Fact]
		public void IfBoxKeepsItsBranchesWhenRefreshed()
		{
			Ui.Run(() =>
			{
				using (Host host = Open(@"<Project>
  <If>
    <Then><Condition><Value Target='Bool'>true</Value></Condition><Perform><Return><Value>1</Value></Return></Perform></Then>
    <Else><Condition><Value Target='Bool'>true</Value></Condition><Perform><Return><Value>2</Value></Return></Perform></Else>
  </If>
</Project>"))
				{
					IfTaskBox box = Find<Diagram>(host, "diagram").Content.Objects.OfType<IfTaskBox>().Single();
					// UpdateContent must neither add nor drop the Then and Else parts.
					int count = box.Objects.Count;
					box.UpdateContent();
					Assert.Equal(count, box.Objects.Count);
				}
			});
		}

		[Fact]
		public void CodeTabShowsTheXmlAndReparsesItsEdits()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					Diagram diagram = Find<Diagram>(host, "diagram");
					System.Windows.Forms.TabControl tabs = Find<System.Windows.Forms.TabControl>(host, "tabControl");
					RichTextBox code = Find<RichTextBox>(host, "codeEditor");
					host.Show();
					// Tab 1 is the code view, tab 0 the diagram.
					tabs.SelectedIndex = 1;
					Assert.True(host.Designer.IsInCodeView);
					Assert.Contains("<ForEach Node=\"/order/line\">", code.Text);

					code.Text = code.Text.Replace("/order/line", "/order/line[1]");
					// Switching back to the diagram makes the designer parse the edited text.
					tabs.SelectedIndex = 0;

					Assert.Equal("/order/line[1]", NodeOfForEach(diagram));
					// [1] keeps only the first line, priced 2.5.
					Assert.Equal(2.5m, System.Convert.ToDecimal(Run(host.Designer.UpdateProperties())));
				}
			});
		}

		[Fact]
		public void TypingInTheCodeTabMarksTheDesignerChanged()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					System.Windows.Forms.TabControl tabs = Find<System.Windows.Forms.TabControl>(host, "tabControl");
					RichTextBox code = Find<RichTextBox>(host, "codeEditor");
					host.Show();
					tabs.SelectedIndex = 1;
					// The caret goes just after the first "/order/line", so the typed text makes
					// "/order/line[1]".
					code.Select(code.Text.IndexOf("/order/line") + "/order/line".Length, 0);
					// Typed as the keyboard types: a WM_CHAR message a character.
					foreach (char c in "[1]")
					{
						Message key = Message.Create(code.Handle, 0x0102, (System.IntPtr)c, System.IntPtr.Zero);
						// Handed to the control's window target, the path real key input takes,
						// rather than setting Text.
						code.WindowTarget.OnMessage(ref key);
					}
					tabs.SelectedIndex = 0;

					Assert.Equal("/order/line[1]", NodeOfForEach(Find<Diagram>(host, "diagram")));
					// Typed input must also mark the designer changed.
					Assert.True(host.Designer.IsDirty);
				}
			});
		}

		[Fact]
		public void DeleteIsDisabledWithTheProjectBoxSelected()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					Diagram diagram = Find<Diagram>(host, "diagram");
					host.Show();
					diagram.Selection.ClearSelection();
					// The project box itself, the diagram's content, is the only selection.
					diagram.Selection.AddSelectedObject(diagram.Content);
					// Activated after selecting, so the idle update of the bars sees the project
					// box selected.
					Activate(host, diagram);
					Assert.False(Button(host, "commandBar", 1).Enabled);
				}
			});
		}

		[Fact]
		public void DebuggerPanelStepsThroughTheScript()
		{
			Ui.Run(() =>
			{
				using (Host host = Open())
				{
					System.Windows.Forms.TabControl tabs = Find<System.Windows.Forms.TabControl>(host, "tabControl");
					SplitContainer debugger = Find<SplitContainer>(host, "debuggerSplit");
					Project project = host.Designer.EditingProject;
					DebugThread thread = new DebugThread();
					// When started, the debug thread runs the editing project against Order.
					thread.Start += delegate
					{
						XmlDocument order = new XmlDocument();
						order.LoadXml(Order);
						project.Run(order);
					};
					host.Show();
					tabs.SelectedIndex = 1;
					// Setting a debug thread while the code tab shows must open the debugger
					// panel.
					host.Designer.DebugThread = thread;
					Assert.False(debugger.Panel2Collapsed);
					RichTextBox code = Find<RichTextBox>(host, "codeEditor");

					Activate(host, code);
					Button(host, "debugCommands", 0).PerformClick();
					// The first step stops on the Value inside the first SetVariable, whose result
					// is 0.
					Assert.Equal("/Project/SetVariable[1]/Value", thread.CurrentTaskXPath);
					Assert.Equal("0", Find<TextBox>(host, "debuggerTaskResult").Text);
					Assert.Contains("<order>", Find<RichTextBox>(host, "debuggerDataViewer").Text);

					Button(host, "debugCommands", 0).PerformClick();
					// A second step comes back to the SetVariable itself, whose scope now shows in
					// the grid.
					Assert.Equal("/Project/SetVariable[1]", thread.CurrentTaskXPath);
					Assert.NotNull(Find<PropertyGrid>(host, "debugScopePropertyGrid").SelectedObject);

					Button(host, "debugCommands", 1).PerformClick();
					// Button 1 moves on to the ForEach, the next task.
					Assert.Equal("/Project/ForEach[1]", thread.CurrentTaskXPath);

					Button(host, "debugCommands", 2).PerformClick();
					// Button 2 runs to the end; the designer then drops the thread and collapses
					// the panel.
					Assert.True(thread.Completed);
					Assert.Null(host.Designer.DebugThread);
					Assert.True(debugger.Panel2Collapsed);
				}
			});
		}
	}
}
