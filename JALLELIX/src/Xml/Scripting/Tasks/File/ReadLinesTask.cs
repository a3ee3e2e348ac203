/*
 * Reads a text file line by line and runs the child tasks once per line, with the line text stored
 * in the scope variable named by LineVariable. Each line gets a fresh clone of the scope, rebased
 * onto the TemplatePath node when one is given. When TemplatePath and Into both select nodes, a
 * copy of the template is appended under the Into node after each line, unless a child set
 * $(ParseLine) to false. The template's captured XML is then restored, so every line starts from
 * the same template. Encoding names the file encoding; without it the system default is used.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Text;
using System.Globalization;

namespace JALLELIX.Xml.Scripting.Tasks.File
{
    public class ReadLinesTask : TaskCollection, ITask, IXmlSerializable
    {
        /// <summary>
        /// The constructor stores the owning project and rejects null.
        /// </summary>
        private Project project;
        private string path;
        private string lineVariable;
        private string into;
        private string templatePath;
        private string encoding;

        public ReadLinesTask(Project project)
            : base("ReadLines", project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            this.project = project;
        }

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

        public string LineVariable
        {
            get
            {
                return lineVariable;
            }
            set
            {
                lineVariable = value;
            }
        }

        public string Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
                encoding = value;
            }
        }

        public string Into
        {
            get
            {
                return into;
            }
            set
            {
                into = value;
            }
        }

        public string TemplatePath
        {
            get
            {
                return templatePath;
            }
            set
            {
                templatePath = value;
            }
        }


        object ITask.Execute(Scope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // Path and LineVariable are checked in raw form, before any expansion, so both must be
            // present in the script.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("File path is not set");
            }

            if (string.IsNullOrEmpty(lineVariable))
            {
                throw new ArgumentException("Line text variable name is not set");
            }

            // If expansion yields null, the path is used exactly as configured.
            string finalPath = scope.ExpandValue(this.path);
            if (finalPath == null)
            {
                finalPath = path;
            }

            if (!System.IO.File.Exists(finalPath))
            {
                // The exception message is the expanded path, which shows which file was looked
                // for.
                throw new FileNotFoundException(finalPath);
            }

            XPathNavigator newNavigator = null;
            XPathNavigator newDataNode = null;
            string outerXmlContent = null;

            // Into is only looked up when a template is given; without TemplatePath, Into is
            // ignored and nothing is inserted.
            if (!string.IsNullOrEmpty(templatePath))
            {
                // Both XPath expressions are evaluated relative to the current data node, and each
                // must match at least one node or the task fails before the file is read.
                newNavigator = scope.DataNode.SelectSingleNode(templatePath, scope.NamespaceManager);
                if (newNavigator == null)
                {
                    throw new ScriptingException(
                    string.Format(CultureInfo.InvariantCulture, "Evaluated xpath expression ({0}) returns null.", this.templatePath));
                }

                if (!string.IsNullOrEmpty(into))
                {
                    newDataNode = scope.DataNode.SelectSingleNode(into, scope.NamespaceManager);
                    if (newDataNode == null)
                    {
                        throw new ScriptingException(
                        string.Format(CultureInfo.InvariantCulture, "Evaluated xpath expression ({0}) returns null.", this.into));
                    }
                }
            }

            if (newNavigator != null)
            {
                // The template's markup is captured once, before any line runs, so it can be
                // restored after the children of each line have edited the template.
                outerXmlContent = newNavigator.OuterXml;
            }

            System.Text.Encoding fileEncoding = System.Text.Encoding.Default;
            if (!string.IsNullOrEmpty(encoding))
            {
                // Encoding.GetEncoding throws ArgumentException for a name it does not know.
                fileEncoding = System.Text.Encoding.GetEncoding(encoding);
            }

            using (StreamReader reader = new StreamReader(finalPath, fileEncoding))
            {
                // An empty file produces no iterations, so the children never run and nothing is
                // inserted.
                while (!reader.EndOfStream)
                {
                    Scope newScope = null;
                    if (newNavigator != null)
                    {
                        newScope = scope.Clone(newNavigator);
                    }
                    else
                    {
                        newScope = scope.Clone();
                    }

                    // The configured name is used as the variable key exactly as written, whereas
                    // the insert flag below is read under the literal key $(ParseLine).
                    newScope.Variables[this.lineVariable] = reader.ReadLine();

                    foreach (ITask task in this)
                    {
                        task.Execute(newScope);
                    }

                    bool insert = true;
                    // A child task can set $(ParseLine) to false to skip this line's insertion;
                    // any non-bool value stored there makes the cast throw InvalidCastException.
                    object insertSign = newScope.Variables["$(ParseLine)"];
                    if (insertSign != null)
                    {
                        insert = (bool)insertSign;
                    }

                    if (insert && newDataNode != null)
                    {
                        // AppendChild adds a copy of the template's current state under the Into
                        // node. Resetting OuterXml then discards the edits made for this line.
                        newDataNode.AppendChild(newNavigator);
                        newNavigator.OuterXml = outerXmlContent;
                    }
                }
            }

            return null;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Attributes come before the base call, since XmlWriter accepts them only before element
        /// content.
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Path", this.path);
            writer.WriteAttributeString("LineVariable", this.lineVariable);
            writer.WriteAttributeString("Into", this.into);
            writer.WriteAttributeString("TemplatePath", this.templatePath);
            writer.WriteAttributeString("Encoding", Encoding);

            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            // Missing attributes become empty strings here; Execute later rejects an empty Path or
            // LineVariable.
            path = xmlNavigator.GetAttribute("Path", "");
            lineVariable = xmlNavigator.GetAttribute("LineVariable", "");
            into = xmlNavigator.GetAttribute("Into", "");
            templatePath = xmlNavigator.GetAttribute("TemplatePath", "");
            encoding = xmlNavigator.GetAttribute("Encoding", "");

            base.XmlParseCore(xmlNavigator);
        }

        #endregion
    }
}
