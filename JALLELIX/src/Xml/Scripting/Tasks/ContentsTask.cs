using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// Returns contents of an object
    /// </summary>
    [Serializable]
    public class ContentsTask : ITask, IXmlSerializable {
        private string name;
        /// <summary>
        /// Default constructor
        /// </summary>
        public ContentsTask() {
        }

        #region ITask Members
        /// <summary>
        /// Gets or sets object name
        /// </summary>
        public string Name {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Executes the task: Returns contents of an object
        /// </summary>
        public object Execute(Scope scope) {
            if (scope == null) {
                throw new ArgumentNullException("scope");
            }

            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException(Strings.RequiredNameAttributeMissing);
            }

            object result = scope.FinalValue(name);

            XPathNavigator navigator = result as XPathNavigator;
            XmlNode node = result as XmlNode;
            // A null value gives an empty string, so callers never get null from this task.
            if (result == null) {
                return "";
            }
            if (navigator != null) {
                // A navigator with no child nodes and no attributes gives its text Value; any
                // other navigator gives its InnerXml markup, which is an empty string for an empty
                // element that has attributes.
                if (!navigator.HasChildren && !navigator.HasAttributes) {
                    return navigator.Value;
                }
                return navigator.InnerXml;
            }
            // An XmlNode is returned as it stands, not as text, so later tasks can work with the
            // node.
            if (node != null) {
                return node;
            }
            return result.ToString();
        }
        #endregion

        #region IXmlSerializable Members
        /// <summary>
        /// Compiles task with all its variables and conditions as an XML element
        /// </summary>
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
            if (writer == null) {
                throw new System.ArgumentNullException("writer");
            }
            writer.WriteStartElement("Contents");
            writer.WriteAttributeString("Name", name);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Parses task with all its values
        /// </summary>
        public void XmlParse(XPathNavigator xmlNavigator) {
            if (xmlNavigator == null) {
                throw new System.ArgumentNullException("xmlNavigator");
            }
            string name = xmlNavigator.GetAttribute("Name", "");
            this.name = name;
        }
        #endregion
    }
}
