/*
 * Shows a web-invoke task as a collapsed box whose Properties command opens an editing dialog.
 * Initialize binds that command to a handler that shows a WebInvokeDialog over the diagram and
 * refreshes the box only when the dialog returns OK. The command menu lists the standard task
 * items followed by the Properties item.
 */
using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting.Tasks.WebInvoke;
namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.WebInvoke
{
    public class WebInvokeBox : CollapsedTaskBox<WebInvokeTask>, ICommandBarItemProvider, IExpandedContainer, ITaskContainer
    {
        private CommandBarItemCollection commandBarItems;
        public void Initialize(Diagram diagram, DesignContext designContext, WebInvokeTask task)
        {
            OnInitialize(diagram, designContext, task);
            // The handler captures the designContext and task passed to Initialize and uses them
            // each time the command runs.
            CommandBinding bind = new CommandBinding(CommandStore.Properties);
            bind.Execute += new ExecuteEventHandler((arg) =>
            {
                // The using block disposes the dialog once it has closed, whatever the result.
                using (WebInvokeDialog dlg = new WebInvokeDialog())
                { 
                    dlg.Initialize(designContext, task);
                    if (dlg.ShowDialog(Diagram) == System.Windows.Forms.DialogResult.OK)
                    { 
                        // The box is refreshed only on OK. Any other result leaves it as it was.
                        UpdateContent();
                    }
                }
                // Marked handled whether or not the dialog was accepted.
                arg.Handled = true;
            });
            this.CommandBindings.Add(bind);
        }

        public CommandBarItemCollection CommandBarItems
        {
            get
            {
                // Built once: the standard task items are copied first, then Properties is added
                // in its own group.
                if (commandBarItems == null)
                {
                    commandBarItems = new CommandBarItemCollection();
                    commandBarItems.AddRange(ContextMenuHelper.StandardTaskMenu);
                    CommandBarItem item = new CommandBarItem(CommandStore.Properties);
                    item.BeginGroup = true;
                    commandBarItems.Add(item);
                }
                return commandBarItems;
            }
        }

        IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
        {
            return null;
        }
    }
}
