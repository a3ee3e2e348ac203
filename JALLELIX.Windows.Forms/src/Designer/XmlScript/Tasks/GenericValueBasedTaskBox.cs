/*
 * Shows a value-based task with the base box's behaviour. It describes the task by the factory
 * description of the task's inner Value rather than of the task itself.
 */
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class GenericValueBasedTaskBox : ValueBasedTaskBox<ValueBasedTask>, ICommandBarItemProvider
    {
        #region ValueBasedTaskBox<ValueBasedTask> Members

        public void Initialize(Diagram diagram, DesignContext designContext, ValueBasedTask task)
        {
            OnInitialize(diagram, designContext, task);
        }

        public static string GetDescription(ValueBasedTask task)
        {
            return Factory.GetTaskDescription(task.Value);
        }

        #endregion
    }
}
