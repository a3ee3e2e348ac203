/*
 * Canvas for a task that wraps one value task, drawn left to right as a start symbol, the value
 * graphic and an exit symbol joined by links. OnInitialize stores the task and context and adds
 * the start and exit symbols, which stay on the canvas. It then registers the New and Delete
 * commands and builds the content. UpdateContent rebuilds the middle part from Task.Value. New
 * replaces the value with a task picked in a dialog, and Delete clears it. The tree shows one
 * child node for the value, and only when a value exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;
using JALLELIX.Xml.Scripting;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public abstract class ValueBasedTaskBox<TaskType> : ContentPanel<Diagram>, ITaskCanvas, IExpandedContainer, ITaskContainer, ITaskGraphic, IScriptGraphic, ICommandBarItemProvider
		where TaskType : ValueBasedTask
	{
		private TaskType task;
		private GraphicObject start = SymbolHelper.Start;
		private GraphicObject exit = SymbolHelper.Exit;
		/// <summary>
		/// These are the children that UpdateContent keeps when it rebuilds the canvas; they hold
		/// only the start and exit symbols.
		/// </summary>
		private List<GraphicObject> persistentobjects = new List<GraphicObject>();
		private string parentScope;

		public TaskType Task
		{
			get { return task; }
			// Any assignment through this setter rebuilds the content at once.
			private set
			{
				task = value;
				OnTaskChanged();
			}
		}

		private void OnTaskChanged()
		{
			UpdateContent();
		}


		public DesignContext DesignContext { get; private set; }

		protected GraphicObject ValueGraphic { get; private set; }

		protected virtual void OnInitialize(Diagram diagram, DesignContext designContext, TaskType task)
		{
			if (task == null)
				throw new ArgumentNullException("task");
			base.OnInitialize(diagram);

			// The field is set directly, not through the setter, so the content is built once at
			// the end, after start and exit are in place.
			this.task = task;
			DesignContext = designContext;

			GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.LeftToRight);

			Objects.Add(start);
			persistentobjects.Add(start);

			Objects.Add(exit);
			persistentobjects.Add(exit);

			InitializeCommands();
			UpdateContent();
		}

		private void InitializeCommands()
		{	
			var n = new CommandBinding(CommandStore.New);
			n.Execute += e =>
			             	{
			             		using (var dialog = new NewTaskDialog())
			             		{
			             			dialog.MultiSelect = false;
			             			dialog.Project = DesignContext.Project;
			             			if (dialog.ShowDialog(Diagram) == DialogResult.OK)
			             			{
												// If a value already exists, the user must confirm;
												// only Yes replaces it. MultiSelect is off, so the
												// first selected task is the only one.
												if (Task.Value != null)
												{
													if (MessageWindow.ShowLocalized(Diagram, "Confirm_", "AreYouSureTheReplaceScriptTaskWithSelected", "AreYouSureTheReplaceScriptTaskWithSelectedCaption", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
															 == System.Windows.Forms.DialogResult.Yes)
													{
														Task.Value = DesignContext.Project.CreateTask(dialog.GetSelectedTasks()[0]);
													}
												}
												else
												{
													Task.Value = DesignContext.Project.CreateTask(dialog.GetSelectedTasks()[0]);
												}
			             				// The content is rebuilt after OK even when the
			             				// replacement was declined.
			             				UpdateContent();
			             			}
			             		}
								// The command is marked handled whether the dialog was confirmed
								// or cancelled.
								e.Handled = true;
			             	};
			CommandBindings.Add(n);

			var d = new CommandBinding(CommandStore.Delete);
			d.QueryState += e =>
			                	{
									// Delete is enabled only while a value is assigned.
									e.CanExecute = Task.Value != null;
			                	};
			d.Execute += e =>
			             	{
								Task.Value = null;
								UpdateContent();
								e.Handled = true;
			             	};
			CommandBindings.Add(d);
		}


		public virtual void UpdateContent()
		{
			try
			{
				BeginUpdate();

				// The persistent start and exit symbols are passed in, so the rebuild below can
				// link to them again instead of creating new ones.
				DisposeAllChilds(persistentobjects);

				// With no value, a placeholder with a localized label stands in the chain, so
				// start and exit are always joined through a middle node.
				if (Task.Value == null)
					ValueGraphic = Factory.CreatePlaceHolder(Resources.GetString("Label_", "NoScriptingTaskAssigned"));
				else
					ValueGraphic = Factory.Create(Diagram, DesignContext, Task.Value, true, false);

				var p = GraphicHelper.GetOrCreateAnchor(start);

				Objects.Add(ValueGraphic);

				// The out argument replaces p with the anchor that the call hands back, and the
				// next link starts from it, forming the chain start to value to exit.
				Objects.Add(GraphicHelper.CreateLink(p, ValueGraphic, out p));
				Objects.Add(GraphicHelper.CreateLink(p, exit, out p));

				// Layout runs after all links exist, so it arranges the complete left-to-right
				// chain.
				PerformGraphLayout();
			}
			finally
			{
				EndUpdate();
			}
		}

		CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
		{
			get
			{
				return ContextMenuHelper.ValueBasedTaskMenu;
			}
		}

		/// <summary>
		/// This yields no graphic, so the node creates one only when GetGraphic is called.
		/// </summary>
		IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
		{
			// child node
			if (task != null && task.Value != null)
				yield return new TaskTreeNode(parent, parent.DesignContext, Task.Value);
		}



		object IScriptGraphic.Definition
		{
			get { return task as ITask; }
		}

		DesignContext IScriptGraphic.DesignContext
		{
			get { return DesignContext; }
		}

		ITask ITaskGraphic.Task
		{
			get { return task as ITask; }
		}

		/// <summary>
		/// TaskTree.SetContent assigns the selected node's scope path here when it shows this
		/// canvas.
		/// </summary>
		string ITaskCanvas.ParentScopePath
		{
			get
			{
				return parentScope;
			}
			set
			{
				parentScope = value;
			}
		}
	}
}
