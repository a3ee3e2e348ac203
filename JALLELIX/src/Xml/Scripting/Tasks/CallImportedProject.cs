/*
 * Runs the task list of another project, registered in the scope's ImportedProjects under Name, on
 * a cloned scope. The clone is optionally rooted at the node selected by the Node XPath.
 * Parameters in this collection are evaluated against the caller's scope and stored as variables
 * on the clone. The imported project's own imports are added to the clone before its tasks run,
 * and the run's result is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// Executes a task in an imported project
    /// </summary>
    public class CallImportedProject : ParameterCollection, ITask, IXmlSerializable {
        private Project project;
        private string name;
        private string node;
        public CallImportedProject(Project project) : base(project, "CallImportedProject") {
            this.project = project;
        }
        public string Name {
            get { return name; }
            set { name = value; }
        }
        public string Node {
            get { return node; }
            set { node = value; }
        }
        #region ITask Members

        /// <summary>
        /// Executes the task: Finds the imported xml project and runs its tasks
        /// </summary>
        public object Execute(Scope scope) {
            if(scope == null) {
                throw new ArgumentNullException("scope");
            }

            Project instance = null;
            // An unknown name throws a ScriptingException. A name registered with a null project
            // throws IndexOutOfRangeException instead.
            if(!scope.ImportedProjects.TryGetValue(name, out instance)) {
                throw new ScriptingException(string.Format(CultureInfo.InvariantCulture,
                    Strings.ImportedProjectNotFound, name));
            }
            if(instance == null) {
                throw new IndexOutOfRangeException(name);
            }

            Scope clone;
            if(string.IsNullOrEmpty(node)) {
                clone = scope.Clone();
            }
            else {
                // With Node set, the clone's data node is the first match of that XPath under the
                // caller's current data node.
                clone = scope.Clone(scope.DataNode.SelectSingleNode(node));
            }

            // first initialize existing parameters
            foreach(Parameter parameter in this) {
                string varName = "$(" + parameter.Name + ")";
                // Values are evaluated against the caller's scope, not the clone, so parameter
                // expressions see the caller's variables and context node. A parameter named Id
                // becomes variable $(Id).
                object value = parameter.Value.Execute(scope);
                clone.Variables[varName] = value;
            }

            // add all imported projects
            if(instance.ImportedProjects.Count > 0) {
                foreach(KeyValuePair<string, Project> project in instance.ImportedProjects) {
                    // Entries already in the clone take precedence; only names the clone lacks are
                    // taken from the imported project.
                    if(!clone.ImportedProjects.ContainsKey(project.Key)) {
                        clone.ImportedProjects.Add(project.Key, project.Value);
                    }
                }
            }
            // run the task
            return instance.Tasks.Run(clone);
        }

        #endregion

        #region Xml Serialization
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options) {
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Node", node);
            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator) {
            name = xmlNavigator.GetAttribute("Name", "");
            node = xmlNavigator.GetAttribute("Node", "");
            base.XmlParseCore(xmlNavigator);
        }

        #endregion
    }
}
