/*
 * Shows a throw-exception task as a value-based box, with its value's description used as the box
 * description.
 */
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class ThrowExceptionBox : ValueBasedTaskBox<ThrowExceptionTask>
    {
        public void Initialize(Diagram diagram, DesignContext designContext, ThrowExceptionTask task)
        {
            OnInitialize(diagram, designContext, task);
        }

        public static string GetDescription(ThrowExceptionTask task)
        {
            if (task.Value != null)
            {
                // The description is exactly the value's description, with nothing added around
                // it.
                return Factory.GetTaskDescription(task.Value);
            }
            else
            {
                // A task with no value gets empty description text.
                return "";
            }
        }
    }
}
