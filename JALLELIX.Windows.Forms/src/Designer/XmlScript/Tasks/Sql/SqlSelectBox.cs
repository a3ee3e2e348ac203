using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.Sql;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.Sql
{
    /// <summary>
    /// Collapsed box for an SQL SELECT task; its columns, filter criteria and the tasks run for each row are shown through their own boxes in the task tree.
    /// </summary>
    public class SqlSelectBox : CollapsedTaskBox<SqlSelectTask>, ICommandBarItemProvider, IExpandedContainer, ITaskContainer
    {
        private ColumnMappingCollectionBox columns;

        /// <summary>
        /// The box of the columns read, created on first access.
        /// </summary>
        public ColumnMappingCollectionBox Columns
        {
            get
            {
                if (this.columns == null)
                {
                    this.columns = Factory.Create(this.Diagram, this.DesignContext, this.Task.Columns);
                }
                return this.columns;
            }
        }

        private CriteriaCollectionBox filter;

        /// <summary>
        /// The box of the criteria the rows must meet, created on first access.
        /// </summary>
        public CriteriaCollectionBox Filter
        {
            get
            {
                if (this.filter == null)
                {
                    this.filter = Factory.Create(this.Diagram, this.DesignContext, this.Task.Filter);
                }
                return this.filter;
            }
        }

        private TaskListBox tasks;

        /// <summary>
        /// The box of the tasks run for each row, created on first access.
        /// </summary>
        public TaskListBox Tasks
        {
            get
            {
                if (this.tasks == null)
                {
                    this.tasks = Factory.Create(this.Diagram, this.DesignContext, this.Task.Tasks);
                }
                return this.tasks;
            }
        }

        public void Initialize(Diagram diagram, DesignContext designContext, SqlSelectTask task)
        {
            base.OnInitialize(diagram, designContext, task);
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get { return ContextMenuHelper.CollapsedTaskMenu; }
        }

        #endregion

        /// <summary>
        /// Return the text to be display to represent the specified task.
        /// </summary>
        public static string GetDescription(SqlSelectTask task)
        {
            // A free command is shown instead of the table when it is given.
            return !string.IsNullOrEmpty(task.Command) ? task.Command : task.Table;
        }

        /// <summary>
        /// Return an enumeration of tree nodes represented by this box.
        /// </summary>
        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            yield return new TaskTreeNode(parent, this.DesignContext, null, this.Columns, "Columns");
            yield return new TaskTreeNode(parent, this.DesignContext, null, this.Filter, "Filter");
            yield return new TaskTreeNode(parent, this.DesignContext, null, this.Tasks.TaskBox, "Tasks");
        }
    }
}
