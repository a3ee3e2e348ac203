/*
 * Tree item that links a task, its graphic and its parent node. The display text is the explicit
 * text if one is given, otherwise the task name, otherwise the graphic's text. GetGraphic creates
 * the graphic through the factory when only a task is known and keeps it for later calls. Command
 * bindings and bar items come from the graphic and are null when it does not provide them.
 */
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class TaskTreeNode : ICommandBindingsProvider, ICommandBarItemProvider
	{
		public TaskTreeNode(TaskTreeNode parent, DesignContext designContext, ITask task)
			: this(parent, designContext, task, null, null)
		{
		}

		public TaskTreeNode(TaskTreeNode parent, DesignContext designContext, ITask task, GraphicObject graphic)
			: this(parent, designContext, task, graphic, null)
		{
		}

		public TaskTreeNode(TaskTreeNode parent, DesignContext designContext, ITask task, GraphicObject graphic, string text)
		{
			Parent = parent;
			Task = task;
			DesignContext = designContext;
			Graphic = graphic;

			// For example, a null text with a task uses the task name. A null text with no task
			// falls back to the graphic's text. With all three null, Text stays null.
			if (text == null && task != null)
				Text = Factory.GetTaskName(task);
			else if (text == null && graphic != null)
				Text = graphic.Text;
			else
				Text = text;
		}

		
		public GraphicObject GetGraphic(Diagram diagram)
		{
			// A node built with only a graphic, or with neither a task nor a graphic, gets no new
			// graphic here.
			if (Graphic == null && Task != null)
				Graphic = Factory.Create(diagram, DesignContext, Task, false, false);
			return Graphic;
		}

		public GraphicObject Graphic { get; private set; }
		public DesignContext DesignContext { get; private set; }
		public ITask Task { get; private set; }
		public TaskTreeNode Parent { get; private set; }
		public string Text { get; private set; }

		public override string ToString()
		{
			return Text;
		}

		public CommandBindingCollection CommandBindings
		{
			get
			{
				// This reads Graphic, not GetGraphic, so a node whose graphic has not been created
				// yet returns null here. The same applies to CommandBarItems.
				var provider = Graphic as ICommandBindingsProvider;
				return provider != null ? provider.CommandBindings : null;
			}
		}

		public CommandBarItemCollection CommandBarItems
		{
			get
			{
				var provider = Graphic as ICommandBarItemProvider;
				return provider != null ? provider.CommandBarItems : null;
			}
		}
	}
}
