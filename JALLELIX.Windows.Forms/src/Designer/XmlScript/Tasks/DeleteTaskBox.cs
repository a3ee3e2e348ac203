/*
 * Diagram box for a delete task, described by its Node value.
 */
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class DeleteTaskBox : GenericTaskBox
    {
		public static string GetDescription(DeleteTask task)
		{
			return task.Node;
		}
	}
}
