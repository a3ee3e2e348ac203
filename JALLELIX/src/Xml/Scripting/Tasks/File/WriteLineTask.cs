/*
 * Writes the result of the value task as one line of text to a file. Execute expands Path with the
 * scope's variables, opens the file in append or overwrite mode and writes the line.
 * XmlCompileCore and XmlParseCore store Path and Append as attributes.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace JALLELIX.Xml.Scripting.Tasks.File
{
    public sealed class WriteLineTask : ValueBasedTask, ITask, IXmlSerializable
    {
        private string path = null;
        /// <summary>
        /// Defaults to true, so a task without an Append attribute adds to the end of an existing
        /// file.
        /// </summary>
        private bool append = true;

        public WriteLineTask(Project project)
            : base("WriteLine", project) { }

        [VariableSpec]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        public bool Append
        {
            get
            {
                return append;
            }
            set
            {
                append = value;
            }
        }

        #region ITask Members

        /// <summary>
        /// Returns null; the task's only effect is the written file.
        /// </summary>
        object ITask.Execute(Scope scope)
        {
            string fileName = scope.ExpandValue(Path);
            // A path that expands to null or empty stops the task before any file is opened.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ScriptingException("File Path not defined.");
            }

            // The file is reopened for each execution, so repeated runs with Append true add one
            // line each.
            using (StreamWriter sw = new StreamWriter(fileName, this.Append))
            {
                // A null value writes just an empty line.
                sw.WriteLine(this.Value.Execute(scope));
                sw.Flush();
                sw.Close();
            }

            return null;
        }

        #endregion

        #region IXMlserialzationObject Members

        protected override void XmlCompileCore(System.Xml.XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Path", Path);
            // Append is written as True or False, which Convert.ToBoolean reads back in
            // XmlParseCore.
            writer.WriteAttributeString("Append", this.Append.ToString());
        }

        protected override void XmlParseCore(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            // A missing Path attribute yields an empty string, which makes Execute throw.
            this.Path = xmlNavigator.GetAttribute("Path", "");
            // A missing Append attribute keeps the default of true.
            string appendText = xmlNavigator.GetAttribute("Append", "");
            if (!string.IsNullOrEmpty(appendText))
            {
                this.Append = Convert.ToBoolean(appendText);
            }
        }

        #endregion
    }
}
