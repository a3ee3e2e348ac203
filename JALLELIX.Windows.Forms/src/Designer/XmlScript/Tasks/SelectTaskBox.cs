/*
 * Diagram box for a select task, labelled "AggregateFunction = Node".
 */
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class SelectTaskBox : GenericTaskBox
    {
        public static string GetDescription(SelectTask task)
        {
            return string.Format("{0} = {1}", task.AggregateFunction, task.Node);
        }
    }
}
