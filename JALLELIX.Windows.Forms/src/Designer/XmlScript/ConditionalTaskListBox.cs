/*
 * Panel that pairs a condition box with the task list it guards, laid out top to bottom.
 * Initialize stores the definition and design context and configures the layout. UpdateContent
 * does the building: on its first run it adds the condition, the task list, and a link labelled
 * "Than" between them. On every run it refreshes both children and lays them out again. Both
 * children are created on demand through the factory from Definition.
 */
using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;
using ILOG.Diagrammer.Graphic;


namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class ConditionalTaskListBox : ContentPanel<Diagram>, IUpdateSupport, IAnchorProvider, ICommandBarItemProvider, ITaskContainer
	{
		private ConditionBox condition;
		private TaskListBox taskList;
		private ConditionalTaskList definition;
		private Anchor exitAnchor;
		private CommandBarItemCollection commandBarItems;


		public DesignContext DesignContext { get; private set; }

		public ConditionBox Condition
		{
			get
			{
				if (condition == null)
				{
					// The box is built from Definition.Condition, so Initialize must have set the
					// definition before this getter is first read.
					condition = Factory.Create(Diagram, DesignContext, Definition.Condition);
				}
				return condition;
			}
		}

		public TaskListBox TaskList
		{
			get
			{
				if (taskList == null)
				{
					taskList = Factory.Create(Diagram, DesignContext, Definition.Tasks);
				}
				return taskList;
			}
		}

		public ConditionalTaskList Definition
		{
			get { return definition; }
		}

		public Anchor ExitAnchor
		{
			get { return exitAnchor; }
		}


		/// <summary>
		/// Initialize adds no children; content appears only when UpdateContent first runs.
		/// </summary>
		public virtual void Initialize(Diagram diagram, DesignContext designContext, ConditionalTaskList taskList)
		{
			this.definition = taskList;
			DesignContext = designContext;

		
			OnInitialize(diagram);

			BorderMargins = diagram.GetDefaultMargins();

			CanSelect = true;
			CanReparent = false;
			GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.TopToBottom);
			LayoutRecursively = false;
		}

		public void UpdateContent()
		{
			try
			{
				BeginUpdate();

				// An empty Objects list marks the first run. Later calls keep the existing
				// children and link and only refresh them.
				if (Objects.Count == 0)
				{
					Objects.Add(Condition);
					Objects.Add(TaskList);

					Anchor anc;
					// The fields condition and taskList can be read directly here, because the
					// Condition and TaskList getters on the lines above have just created them.
					var link = GraphicHelper.CreateLink(condition.PerformAnchor, taskList, out anc);
					link.Text = "Than";

					Objects.Add(link);
					// The exit anchor is placed at the bottom of the task list. ExitAnchor stays
					// null until this first run.
					exitAnchor = GraphicHelper.GetOrCreateAnchor(taskList, AnchorPosition.Bottom);
				}

				Condition.UpdateContent();
				TaskList.UpdateContent();

				// Layout runs after both children have refreshed, so it places them using their
				// updated content.
				PerformGraphLayout();
			}
			finally
			{
				// EndUpdate sits in finally, so it is paired with BeginUpdate even when a refresh
				// throws.
				EndUpdate();
			}
		}


		public Anchor InputAnchor
		{
			// This reads the condition field, not the property, so it holds a value only after
			// Condition or UpdateContent has created the box. The same applies to OutputAnchor.
			get { return condition.InputAnchor; }
		}

		public Anchor OutputAnchor
		{
			get { return condition.OutputAnchor; }
		}


		public CommandBarItemCollection CommandBarItems
		{
			get
			{
				if (commandBarItems == null)
				{
					// The menu is built once: New starts a new group and is followed by Delete.
					commandBarItems = new CommandBarItemCollection();
					var newItem = new CommandBarItem(CommandStore.New);
					newItem.BeginGroup = true;
					var deleteItem = new CommandBarItem(CommandStore.Delete);
					commandBarItems.Add(newItem);
					commandBarItems.Add(deleteItem);
				}
				return commandBarItems;
			}
		}

		public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
		{
			// child nodes
			yield return new TaskTreeNode(parent, parent.DesignContext, null, Condition.TaskListBox, "Condition");
			
			// Enumerating these nodes goes through the Condition and TaskList getters, so it can
			// create those children if they do not exist yet.
			yield return new TaskTreeNode(parent, parent.DesignContext, null, TaskList.TaskBox, "Perform");
		}
	}
}
