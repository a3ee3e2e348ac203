using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.Sql;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.Sql
{
    /// <summary>
    /// Collapsed box for an SQL DELETE task; its filter criteria are shown through their own boxes in the task tree.
    /// </summary>
    public class SqlDeleteBox : CollapsedTaskBox<SqlDeleteTask>, ICommandBarItemProvider, IExpandedContainer, ITaskContainer
    {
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

        public void Initialize(Diagram diagram, DesignContext designContext, SqlDeleteTask task)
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
        public static string GetDescription(SqlDeleteTask task)
        {
            return task.Table;
        }

        /// <summary>
        /// Return an enumeration of tree nodes represented by this box.
        /// </summary>
        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            yield return new TaskTreeNode(parent, this.DesignContext, null, this.Filter, "Filter");
        }
    }
}
