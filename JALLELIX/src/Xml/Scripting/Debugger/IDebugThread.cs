/*
 * Declares control over a stepping debugger for scripts. Callers send step or continue commands,
 * set breakpoints as XPath expressions, and read the current task's XML, XPath, result text and
 * scope data. They can also read the variables, the completion state and the last exception.
 */
using System;
using JALLELIX.PropertyBag;

namespace JALLELIX.Xml.Scripting.Debugger
{
    /// <summary>
    /// IDebugThread interface.
    /// </summary>
    public interface IDebugThread
    {
        void Reset();
        
        void ExecuteCommand(DebuggerCommandType command);
        
        string[] GetBreakPoints();
        
        void SetBreakPoints(string[] xpathExpressions);


        string CurrentTaskXml
        {
            get;
        }

        string CurrentTaskXPath
        {
            get;
        }

        string CurrentTaskResultAsString
        {
            get;
        }

        bool Completed
        {
            get;
        }

        Exception LastException
        {
            get;
        }

        string CurrentScopeData
        {
            get;
        }

        PropertyTable GetVariables();
    }
}
