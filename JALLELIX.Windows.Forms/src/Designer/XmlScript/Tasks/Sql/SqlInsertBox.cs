using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.Sql;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.Sql
{
    /// <summary>
    /// Collapsed box for an SQL INSERT task; its columns are shown through their own boxes in the task tree.
    /// </summary>
    public class SqlInsertBox : CollapsedTaskBox<SqlInsertTask>, ICommandBarItemProvider, IExpandedContainer, ITaskContainer
    {
        private ColumnCollectionBox columns;

        /// <summary>
        /// The box of the columns written, created on first access.
        /// </summary>
        public ColumnCollectionBox Columns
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

        public void Initialize(Diagram diagram, DesignContext designContext, SqlInsertTask task)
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
        public static string GetDescription(SqlInsertTask task)
        {
            return task.Table;
        }

        /// <summary>
        /// Return an enumeration of tree nodes represented by this box.
        /// </summary>
        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            yield return new TaskTreeNode(parent, this.DesignContext, null, this.Columns, "Columns");
        }
    }
}
