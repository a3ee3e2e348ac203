using JALLELIX.Xml.Scripting.Tasks;
using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    /// <summary>
    /// Represent the call imported project task box.
    /// </summary>
    public class CallImportedProjectBox : GenericTaskBox
    {
        /// <summary>
        /// Return the text to be display to represent the specified task.
        /// </summary>
        /// <param name="task">The task to convert to text.</param>
        /// <returns>The textual representation of the task.</returns>
        public static string GetDescription(CallImportedProject task)
        {
            // The description is the imported project call's name.
            return task.Name;
        }
    }
}
