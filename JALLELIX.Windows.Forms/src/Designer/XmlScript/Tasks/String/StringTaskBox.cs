/*
 * Describes a string task by passing its Value to Factory.GetTaskDescription. The box declares no
 * Initialize of its own.
 */
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.String;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.String
{
    class StringTaskBox : ValueBasedTaskBox<JALLELIX.Xml.Scripting.Tasks.String.String>
    {
        public static string GetDescription(JALLELIX.Xml.Scripting.Tasks.String.String task)
        {
            return Factory.GetTaskDescription(task.Value);
        }
    }
}
