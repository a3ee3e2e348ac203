/*
 * Shows a set task as a value-based box, and builds its one-line description from the target node
 * and the assigned value.
 */
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class SetTaskBox : ValueBasedTaskBox<SetTask>
    {
        public void Initialize(Diagram diagram, DesignContext designContext, SetTask task)
        {
            OnInitialize(diagram, designContext, task);
        }

        public static string GetDescription(SetTask task)
        {
            // For example, node "a" with a value described as "b" gives "a = b". When there is no
            // value, a fixed message replaces the right-hand side.
            return string.Format("{0} = {1}", task.Node, task.Value != null ? Factory.GetTaskDescription(task.Value) : "No task assigned");
        }


    }
}
