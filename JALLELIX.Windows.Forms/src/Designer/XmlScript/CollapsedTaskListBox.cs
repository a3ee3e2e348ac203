/*
 * Compact BasicShape for a task collection. Initialize stores the collection and design context,
 * applies the task-list fill and then runs the base shape setup. TaskListBox builds the expanded
 * view on first access from the same diagram, context and collection, so Initialize must run
 * before that property is read.
 */
using System.ComponentModel;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public abstract class CollapsedTaskListBox : BasicShape
	{
		private TaskCollection definition;
		private ExpandedTaskListBox taskList;


		public CollapsedTaskListBox()
		{
		}

		public TaskCollection Definition
		{
			get { return definition; }
		}

		public DesignContext DesignContext { get; private set; }

		public ExpandedTaskListBox TaskListBox
		{
			get
			{
				if (taskList == null)
				{
					taskList = new ExpandedTaskListBox();
					taskList.Initialize(Diagram, DesignContext, definition);
				}
				return taskList;
			}
		}

		public void Initialize(Diagram diagram, DesignContext designContext, TaskCollection tasks)
		{
			this.definition = tasks;
			this.DesignContext = designContext;
			// The fill is taken from the diagram argument, because the Diagram property is only
			// set by the base Initialize call on the next line.
			Fill = diagram.Colors.GetTaskListFillPattern();
			Initialize(diagram);
			InitializeCommands();
		}

		private void InitializeCommands()
		{
		}
	}

}
