/*
 * Shows a value task as a collapsed box titled "Value", describes it as its text in double quotes,
 * and uses the shared collapsed-task menu.
 */
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class ValueTaskBox : CollapsedTaskBox<ValueTask>, ICommandBarItemProvider
    {
        public void Initialize(Diagram diagram, DesignContext designContext, ValueTask task)
        {
            OnInitialize(diagram, designContext, task);
            // The title is fixed and does not depend on the task's text.
            this.Title.Text = "Value";
        }

        public static string GetDescription(ValueTask task)
        {
            // For example, Text abc gives "abc" with the quotes. Null Text gives just the two
            // quote marks.
            return "\"" + task.Text + "\"";
        }

        /// <summary>
        /// Explicit interface implementation, so the menu can be reached only through
        /// ICommandBarItemProvider. It returns the shared ContextMenuHelper.CollapsedTaskMenu.
        /// </summary>
        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get
            {
                return ContextMenuHelper.CollapsedTaskMenu;
            }
        }
    }
}
