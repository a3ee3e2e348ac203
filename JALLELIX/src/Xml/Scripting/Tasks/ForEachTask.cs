using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// A task for looping
    /// </summary>
    [Serializable]
    public class ForEachTask : TaskCollection, ITask, IXmlSerializable {
        private string node;
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="project">The scripting engine</param>
        public ForEachTask(Project project) : base("ForEach", project) {
        }

        #region ITask Members
        /// <summary>
        /// Gets or sets the node to loop
        /// </summary>
        [XPathSpec(true)]
        public string Node {
            get { return node; }
            set { node = value; }
        }

        /// <summary>
        /// Executes the task: Loops the node and fires sub tasks with node as context
        /// </summary>
        public object Execute(Scope scope) {
            if (scope == null) {
                throw new ArgumentNullException("scope");
            }
            if (string.IsNullOrEmpty(node)) {
                throw new ArgumentException(Strings.RequiredNodeAttributeMissing);
            }
            string query = this.node;
            // Variables are expanded only when the query contains one, so a plain XPath is passed
            // to Select unchanged.
            if (Scope.ContainsVariable(query)) {
                query = scope.ExpandValue(query);
            }
            XPathNodeIterator nodes = scope.DataNode.Select(query, scope.NamespaceManager);
            object result = null;
            foreach (XPathNavigator current in nodes) {
                bool break_out_the_loop = false;
                // Each node gets its own cloned scope with that node as context, so variables set
                // in one pass are not seen in the next or by the caller.
                Scope clone = scope.Clone(current.CreateNavigator());
                foreach (ITask task in this) {
                    result = task.Execute(clone);
                    // Break is read from the clone, so it stops this loop only; a Return is
                    // passed up to the caller's scope.
                    if (clone.Break) {
                        if (clone.returned) scope.Break = scope.returned = true;
                        break_out_the_loop = true;
                        break;
                    }
                }
                if (break_out_the_loop) {
                    break;
                }
            }
            return result;
        }

        #endregion


        #region IXmlSerializable Members
        /// <summary>
        /// Compiles task with settings and sub tasks as an XML element
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options) {
            writer.WriteAttributeString("Node", this.node);
            base.XmlCompileCore(writer, options);
        }

        /// <summary>
        /// Parses task with settings and sub tasks from XML element
        /// </summary>
        protected override void XmlParseCore(XPathNavigator xmlNavigator) {
            string node = xmlNavigator.GetAttribute("Node", "");
            this.node = node;
            base.XmlParseCore(xmlNavigator);
        }
        #endregion
    }
}
