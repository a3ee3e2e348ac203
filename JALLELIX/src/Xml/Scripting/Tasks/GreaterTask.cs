using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// A task for comparing values
    /// </summary>
    [Serializable]
    public class GreaterTask : TaskCollection, ITask, IXmlSerializable {
        private bool equal;
        /// <summary>
        /// Greater task constructor
        /// </summary>
        public GreaterTask(Project project) : base("Greater", project) {
        }
        /// <summary>
        /// Gets or sets equal attribute which allows equal values in comparison process.
        /// </summary>
        public bool Equal {
            get { return equal; }
            set { equal = value; }
        }

        /// <summary>
        /// Executes the task: If value of one child is greater then value of second then returns true.
        /// </summary>
        public object Execute(Scope scope) {
            if (scope == null) {
                throw new ArgumentNullException("scope");
            }
            // Exactly two child tasks are required: the left operand first, then the right one.
            if (this.Count != 2) {
                throw new InvalidOperationException(Strings.InvalidGreaterTaskStatement);
            }

            object value1 = this[0].Execute(scope);
            object value2 = this[1].Execute(scope);

            int compareResult = CompareHelper.Compare(value1, value2);
            // Any positive result counts as greater. CompareHelper passes through CompareTo
            // results, and types such as Int16, Byte or Char return the difference, which also
            // reads as greater.
            if (compareResult > 0) {
                return true;
            }
            if (this.Equal && compareResult == 0) {
                return true;
            }
            return false;
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Compiles task with all its variables as an XML element
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options) {
            writer.WriteAttributeString("Equal", Equal.ToString());
            base.XmlCompileCore(writer, options);
        }

        /// <summary>
        /// Parses task with all its values
        /// </summary>
        protected override void XmlParseCore(XPathNavigator xmlNavigator) {
            if (xmlNavigator == null) {
                throw new System.ArgumentNullException("xmlNavigator");
            }
            string equalStr = xmlNavigator.GetAttribute("Equal", "");
            if (!string.IsNullOrEmpty(equalStr)) {
                // An empty or missing Equal attribute leaves the current value, false by default.
                // TryParse accepts only "True" or "False" with any case and surrounding spaces.
                if (!bool.TryParse(equalStr, out equal)) {
                    throw new ScriptingException(Strings.InvalidBooleanStatement);
                }
            }
            base.XmlParseCore(xmlNavigator);
        }
        #endregion

    }
}
