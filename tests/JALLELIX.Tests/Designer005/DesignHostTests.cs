using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using JALLELIX.Tests.WinForms005;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Windows.Forms.Designer.XmlScript;
using JALLELIX.Windows.Forms.Designer.XmlScript.Tasks;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Debugger;
using ILOG.Diagrammer;
using Xunit;

namespace JALLELIX.Tests.Designer005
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

		static Host Open()
		{
			Host host = new Host();
			Project project = new Project();
			XmlHelper.Deserialize(Script, project);
			host.Designer.SetProperties(project);
			return host;
		}

		static T Find<T>(Control parent, string name) where T : Control
		{
			return Ui.Find<T>(parent, name);
		}

		static GraphicObject[] TaskBoxes(Diagram diagram)
		{
			return diagram.Content.Objects.Where(o => o is ITaskGraphic).ToArray();
		}

		static object Run(Project project)
		{
			Project saved = new Project();
			XmlHelper.Deserialize(XmlHelper.Serialize(project), saved);
			XmlDocument order = new XmlDocument();
			order.LoadXml(Order);
			return saved.Run(order).ReturnValue;
		}

		static ToolStripItem Button(ToolStrip bar, string command)
		{
			return bar.Items.Cast<ToolStripItem>().Single(i => i.Tag is CommandBarItem && ((CommandBarItem)i.Tag).Command == command);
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
					Assert.Equal(new[] { "SetVariable", "ForEach", "Return" }, boxes.Select(b => Factory.GetTaskName(((ITaskGraphic)b).Task)));
					Assert.IsType<ForEachTaskBox>(boxes[1]);
					Assert.Equal("/order/line", ((ForEachTaskBox)boxes[1]).NodeBox.Description.Text);

					TaskTree tree = Find<TaskTree>(host, "taskTree");
					host.Show();
					TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
					root.Expand();
					Assert.Equal("Project", root.Text);
					Assert.Equal(new[] { "SetVariable", "ForEach", "Return" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
				}
			});
		}
	}
}
