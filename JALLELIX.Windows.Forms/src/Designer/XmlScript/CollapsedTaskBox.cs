/*
 * Generic legend box that shows one task in compact form. OnInitialize checks its arguments, runs
 * the base setup, stores the task and design context, and paints the task fill. When the task is
 * an ITask, it also fills the tooltip and title from the factory. UpdateContent writes the task
 * description into the description text. The editing property bag is reflected from this object on
 * first request, and its SetValue handler re-runs UpdateContent, so every property edit refreshes
 * the box.
 */
using System;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.PropertyBag;


namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public abstract class CollapsedTaskBox<TaskType> : LegendBoxWithCommands<Diagram>, IDiagramObject<Diagram>, IUpdateSupport, ITaskGraphic, IScriptGraphic, IEditingPropertyProvider
	{
		private PropertyBag.PropertyBag editingProperties;
		private TaskType task;


		public TaskType Task
		{
			get { return task; }
		}


		public DesignContext DesignContext { get; private set; }


		protected virtual void OnInitialize(Diagram diagram, DesignContext designContext, TaskType task)
		{
			// Both arguments are checked before base.OnInitialize, so a null argument throws
			// before the diagram setup is touched.
			if (task == null)
				throw new ArgumentNullException("task");
			if (designContext == null)
				throw new ArgumentNullException("designContext");
			base.OnInitialize(diagram);

			this.task = task;
			DesignContext = designContext;
			var t = task as ITask;
			if (t != null)
			{
				ToolTip = Factory.GetTaskTooltip(t);
				(Title as GraphicObject).Text = Factory.GetTaskName(t);
			}

			Background = diagram.Colors.GetTaskFillPattern();
		}

		/// <summary>
		/// Returning false means no child object can be dropped into this box.
		/// </summary>
		public override bool CanDropChild(ILOG.Diagrammer.GraphicObject obj)
		{
			return false;
		}

		public virtual void UpdateContent()
		{
			string description = null;
			var def = task as ITask;
			if (def != null)
			{
				description = Factory.GetTaskDescription(def);
			}
			// If the description equals the title, the description is cleared instead, so the same
			// text is not shown twice.
			if ((Title as GraphicObject).Text != description)
				(Description as GraphicObject).Text = description;
			else
				(Description as GraphicObject).Text = "";
		}


		ITask ITaskGraphic.Task
		{
			get { return task as ITask; }
		}

		object IScriptGraphic.Definition
		{
			get { return Task; }
		}


		protected virtual void OnInitializePropertyBag()
		{
			editingProperties = ScriptingHelper.ReflectProperties(this);
			editingProperties.SetValue +=
				(sender, e) => UpdateContent();
		}

		PropertyBag.PropertyBag IEditingPropertyProvider.EditingProperties
		{
			get
			{
				if (editingProperties == null)
				{
					OnInitializePropertyBag();
				}
				return editingProperties;
			}
		}
	}
}
