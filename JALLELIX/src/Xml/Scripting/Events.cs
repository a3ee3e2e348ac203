/*
 * Integer constants spaced by 100 above one shared base; for example, TaskTrace is 30000 + 200 =
 * 30200.
 */
namespace JALLELIX.Xml.Scripting
{
    internal static class Events
    {
        private const int XmlScriptBase = 30000;
        public const int Debugger = XmlScriptBase + 100;
        public const int TaskTrace = XmlScriptBase + 200;
        public const int ProjectExecutionTime = XmlScriptBase + 300;
        public const int TaskExecutionTime = XmlScriptBase + 400;
    }
}
