using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// A task to delete some nodes from the present xml document.
    /// Example:
    /// Deletes all image nodes that is not last modified.
    /// <Delete Node="images[local-name()!='modified']" />
    /// </summary>
    public class DeleteTask : ITask, IXmlSerializable {
        private string node;

        /// <summary>
        /// xpath for query which nodes will be deleted.
        /// </summary>
        [XPathSpec(true)]
        public string Node {
            get { return node; }
            set { node = value; }
        }

        /// <summary>
        /// Executes the task: Deletes nodes registered for current task.
        /// </summary>
        public object Execute(Scope scope) {
            if (string.IsNullOrEmpty(node)) {
                throw new System.ArgumentException(Strings.RequiredNodeAttributeMissing);
            }
            // The variables in Node are expanded before the XPath runs, so the query can be built
            // from the current scope.
            string query = scope.ExpandValue(this.node);
            Delete(scope, query);
            return null;
        }
        public static void Delete(Scope scope, string nodeToDelete) {
            if (scope == null) {
                throw new System.ArgumentNullException("scope");
            }
            // select the nodes
            XPathNodeIterator nodesToDeleteCheck = scope.DataNode.Select(nodeToDelete, scope.NamespaceManager);
            // fetch all delete targets
            List<XPathNavigator> targetNodes = new List<XPathNavigator>();
            // All matches are collected first because deleting while the iterator walks the same
            // tree would leave the iterator invalid.
            foreach (XPathNavigator target in nodesToDeleteCheck) {
                targetNodes.Add(target);
            }
            // remove all targets
            foreach (XPathNavigator target in targetNodes) {
                // Deleting a node also removes its subtree, so a later target that lay inside an
                // already deleted node may no longer be attached.
                target.DeleteSelf();
            }
        }
        #region IXmlSerializable Members
        public string XmlNodeName {
            get {
                return "Delete";
            }
        }

        /// <summary>
        /// Compiles task as an XML element
        /// </summary>
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
            if (writer == null) {
                throw new System.ArgumentNullException("writer");
            }

            writer.WriteStartElement("Delete");
            writer.WriteAttributeString("Node", node);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Parses task with all its values
        /// </summary>
        public void XmlParse(XPathNavigator xmlNavigator) {
            if (xmlNavigator == null) {
                throw new System.ArgumentNullException("xmlNavigator");
            }
            string node = xmlNavigator.GetAttribute("Node", "");
            this.node = node;
        }
        #endregion
    }
}
