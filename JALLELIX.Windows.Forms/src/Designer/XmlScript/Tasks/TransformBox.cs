/*
 * Shows a transform task as a container box with a style sheet child box, a one-item command menu
 * and one tree node. StyleSheet builds the child on first read from Task.StyleSheet and caches it.
 * GetTreeNodes is what reads StyleSheet and so builds the child. The description is the task's
 * Data text, returned as it stands.
 */
using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting.Tasks;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class TransformBox : ContainerTaskBox<TransformTask>, ICommandBarItemProvider, ITaskContainer
    {
        private GenericValueBasedTaskBox styleSheet;
        private CommandBarItemCollection commandBarItems;

        public GenericValueBasedTaskBox StyleSheet
        {
            get
            {
                // Built once from Task.StyleSheet with the box's Diagram and DesignContext, so it
                // has to be read only after Initialize has run OnInitialize.
                if (styleSheet == null)
                {
                    styleSheet = new GenericValueBasedTaskBox();
                    styleSheet.Initialize(Diagram, DesignContext, this.Task.StyleSheet);
                }
                return styleSheet;
            }
        }

        public void Initialize(Diagram diagram, DesignContext designContext, TransformTask task)
        {
            OnInitialize(diagram, designContext, task);
        }

        public override void UpdateContent()
        {
        }

        public static string GetDescription(TransformTask task)
        {
            // Returned unchanged, so null Data gives a null description.
            return task.Data;
        }

        public CommandBarItemCollection CommandBarItems
        {
            get
            {
                // Built once: a single MoveLeft item that starts a new group.
                if (commandBarItems == null)
                {
                    commandBarItems = new CommandBarItemCollection();
                    CommandBarItem command = new CommandBarItem(CommandStore.MoveLeft);
                    command.BeginGroup = true;
                    commandBarItems.Add(command);
                }
                return commandBarItems;
            }
        }

        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            // A single node labelled "StyleSheet". Reading the property here builds the child box
            // if it does not exist yet.
            yield return new TaskTreeNode(parent, parent.DesignContext, null, StyleSheet, "StyleSheet");
        }

    }
}
