using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// Represents a condition node in the EBN.  At present Conditions are simply task lists that 
    /// get validated by their boolean response to the scope.
    /// </summary>
    [Serializable]
    public class Condition : TaskCollection
    {
        /// <summary>
        /// The IsValid check below passes only when every task in the list evaluates true.
        /// </summary>
        public Condition(string xmlNodeName, Project project)
            : base(xmlNodeName, project)
        { }
        
        /// <summary>
        /// Determines whether the condition is valid.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid(Scope scope)
        {
            // Tasks run in order and evaluation stops at the first false result, so later tasks
            // are not executed. An empty condition is valid.
            foreach (ITask task in this)
            {
                if (!Scope.ConvertToBoolean(task.Execute(scope)))
                    return false;
            }

            return true;
        }
    }
}
