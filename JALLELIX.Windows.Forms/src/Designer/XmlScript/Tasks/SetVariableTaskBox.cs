/*
 * Shows a set-variable task as a value-based box and describes it as the variable name joined to
 * its value's description.
 */
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class SetVariableTaskBox : ValueBasedTaskBox<SetVariableTask>
    {
        public void Initialize(Diagram diagram, DesignContext designContext, SetVariableTask task)
        {
            OnInitialize(diagram, designContext, task);
        }

        public static string GetDescription(SetVariableTask task)
        {
            if (task.Value != null)
            {
                // No spaces around "=". For example, name x with a value described as 5 gives
                // "x=5".
                return task.Name + "=" + Factory.GetTaskDescription(task.Value);
            }
            else
            {
                // A null value uses the localized string under the resource key "NULL".
                return task.Name + "=" + ContentPanel<Diagram>.Resources.GetString("NULL");
            }
        }
    }
}
