using System;
using System.Collections.Generic;
using ILOG.Diagrammer;
using JALLELIX.Xml.Scripting.Tasks;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    /// <summary>
    /// Collapsed box for a group task, whose nested tasks are shown through a separate task list
    /// box.
    /// </summary>
    internal class GroupTaskBox : CollapsedTaskBox<GroupTask>, ICommandBarItemProvider, IExpandedContainer, ITaskContainer
    {
        TaskListBox taskList;

        public TaskListBox TaskList
        {
            get
            {
                // The nested task list box is created on first access and reused afterwards.
                if (this.taskList == null)
                {
                    this.taskList = Factory.Create(this.Diagram, this.DesignContext, this.Task);
                }
                return this.taskList;
            }
        }

        public void Initialize(Diagram diagram, DesignContext designContext, GroupTask task)
        {
            base.OnInitialize(diagram, designContext, task);
            this.AutoSize = true;
            this.TextAppearance = new TextAppearance();
            this.TextAppearance.HorizontalAlignment = HorizontalTextAlignment.Center;
            this.TextAppearance.VerticalAlignment = VerticalTextAlignment.Center;
            this.TextAppearance.Font = new System.Drawing.Font("Lucida Console",9);
            this.Description.CanEditText = true;
            this.Description.CanSelect = true;
            // Editing the description text writes straight back to the group task.
            this.Description.TextChanged += delegate(object sender, EventArgs e)
                {
                    this.Task.Description = this.Description.Text;
                };
            this.InitializeCommands();
        }

        /// <summary>
        /// Add behavior to all commands related to this panel.
        /// </summary>
        private void InitializeCommands()
        {
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            // Shares the common collapsed-task context menu.
            get { return ContextMenuHelper.CollapsedTaskMenu; }
        }

        #endregion

        /// <summary>
        /// Return the text to be display to represent the specified task.
        /// </summary>
        /// <param name="task">The task to convert to text.</param>
        /// <returns>The textual representation of the task.</returns>
        public static string GetDescription(GroupTask task)
        {
            // Unlike some boxes, this may return null when the group has no description.
            return task.Description;
        }


        /// <summary>
        /// Return an enumeration of tree nodes represented by this box. This method is used to navigate through the script and return visitable nodes.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <returns>The collection of tee nodes represented by this box.</returns>
        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            // Yields a single "Contents" node wrapping the nested list's box rather than one node
            // per nested task.
            yield return new TaskTreeNode(parent, this.DesignContext, null, this.TaskList.TaskBox, "Contents");
        }
    }
}
