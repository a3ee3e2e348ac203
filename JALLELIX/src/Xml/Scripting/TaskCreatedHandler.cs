using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>Defines a handler that is executed everytime when a new task was deserialized.</summary>
    /// <remarks>
    /// You can create a new or decorate/manipulate an existing task within this handler.
    /// </remarks>
    /// <example>
    /// You could use this behaviour to overwrite all or some DeleteTask and InsertTask with your
    /// own delete and insert tasks, which use custom defined logic.
    /// </example>
    public delegate ITask TaskCreatedHandler(XPathNavigator xmlNavigator, ITask task);
}
