using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// Exits the current task block by setting scope break flag.
    /// </summary>
    public class BreakTask : ITask, IXmlSerializable {
        /// <summary>
        /// Sets scope break flag to true and cancels any further task execution
        /// </summary>
        public object Execute(Scope scope) {
            if(scope == null) {
                throw new ArgumentNullException("scope");
            }

            // The flag is set on the scope passed in: the task list stops there and the ForEach
            // or While it is in ends.
            scope.Break = true;

            return null;
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Compiles task with all its variables and conditions as an XML element
        /// </summary>
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
            if(writer == null) {
                throw new ArgumentNullException("writer");
            }

            // Writes an empty Break element with no attributes, since the task carries no
            // settings.
            writer.WriteStartElement("Break");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Parses task with all its values
        /// </summary>
        public void XmlParse(XPathNavigator xmlNavigator) {
        }
        #endregion
    }
}
