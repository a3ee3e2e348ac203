using System;
using System.Xml;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// Runs its tasks repeatedly as long as its condition holds
    /// </summary>
    [Serializable]
    public class WhileTask : ConditionalTaskList, ITask, IXmlSerializable {
        /// <summary>
        /// Safety limit on passes. The exception comes on pass 100001, after the tasks have already
        /// run that many times.
        /// </summary>
        private const int BREAK_AFTER = 100000;
        private Project project;

        /// <summary>
        /// While task constructor
        /// </summary>
        public WhileTask(Project project) : base(project) {
            this.project = project;
        }

        /// <summary>
        /// Gets the owning project
        /// </summary>
        public Project Project {
            get { return project; }
        }

        /// <summary>
        /// Executes the task: Runs sub tasks until the condition fails, a break is requested
        /// or the loop limit is exceeded.
        /// </summary>
        public object Execute(Scope scope) {
            if (scope == null) {
                throw new ArgumentNullException("scope");
            }
            bool valid = this.Condition.IsValid(scope);
            object result = null;
            int loops = 0;
            while (valid) {
                // Tasks run on the caller's scope itself, so variables set in a pass carry into
                // the next pass and stay after the loop.
                result = this.Tasks.Run(scope);
                loops++;
                // The condition is tested again before Break is checked, so it is evaluated once
                // more even in the pass that sets Break.
                valid = this.Condition.IsValid(scope);
                // A Break is cleared on the shared scope as it ends this loop; a Return stays set.
                if (scope.Break) {
                    scope.Break = scope.returned;
                    break;
                }
                if (loops > BREAK_AFTER) {
                    throw new Exception("Maximum number of loops reached (" + BREAK_AFTER.ToString() + ")");
                }
            }
            return result;
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Compiles task with its condition and sub tasks as an XML element
        /// </summary>
        public override void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("While");
            base.XmlCompile(writer, options);
            writer.WriteEndElement();
        }
        #endregion
    }
}
