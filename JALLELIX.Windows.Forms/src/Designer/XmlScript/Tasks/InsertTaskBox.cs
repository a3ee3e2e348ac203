/*
 * Diagram box for an insert task, labelled by target and text.
 */
using ILOG.Diagrammer;
using JALLELIX.Xml.Scripting.Tasks;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    internal class InsertTaskBox : GenericTaskBox
    {
		public static string GetDescription(InsertTask task)
		{
			// Into wins when set; otherwise Before is the target.
			if (!string.IsNullOrEmpty(task.Into))
				return task.Into + " = " + task.Text;
			else
				return task.Before + " = " + task.Text;
		}
	}
}
