using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    /// <summary>
    /// Represent an evaluate task.
    /// </summary>
    internal class EvaluateTaskBox : GenericTaskBox
    {
        /// <summary>
        /// Return the text to be display to represent the specified task.
        /// </summary>
        /// <param name="task">The task to convert to text.</param>
        /// <returns>The textual representation of the task.</returns>
        public static string GetDescription(EvaluateTask task)
        {
            // A null or empty XPath becomes the empty string, so the description is never null.
            if (!string.IsNullOrEmpty(task.XPath))
                return task.XPath;
            else
                return "";
        }
    }
}
