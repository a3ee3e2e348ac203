/*
 * Writes the output of child tasks into a text file. Execute expands the path, creates the parent
 * directory when needed, and opens a StreamWriter that either appends or overwrites depending on
 * Append. If Node holds an XPath, the children run once per selected node in a scope cloned onto
 * that node, and non-null, non-DataTable results are written. Otherwise the children run once
 * against the current scope and every result is written. XmlParseCore and XmlCompileCore carry
 * Path, Append and Node as attributes, then hand over to the base collection.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Data;

namespace JALLELIX.Xml.Scripting.Tasks.File
{
    public class FileTask : TaskCollection, ITask, IXmlSerializable
    {
        private string path = null;
        private string node = null;
        /// <summary>
        /// Append starts as true, so an existing file is extended unless the script sets Append to
        /// False.
        /// </summary>
        private bool append = true;

        public FileTask(Project project)
            : base("File", project) { }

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

        /// <summary>
        /// Node holds the XPath that selects the nodes to iterate; an empty value switches Execute
        /// to a single pass over the children.
        /// </summary>
        [XPathSpec(true)]
        public string Node
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            string fileName = scope.ExpandValue(this.Path);
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ScriptingException("File Path not defined.");
            }

            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // The Node expression is expanded only when it contains a variable reference;
            // otherwise it is used exactly as written.
            string xpath = this.node;
            if (Scope.ContainsVariable(xpath))
            {
                xpath = scope.ExpandValue(xpath);
            }

            // For a bare file name, FileInfo resolves DirectoryName to the current directory's
            // full path, so the existence check still gets a real directory.
            FileInfo fi = new FileInfo(fileName);
            if (fi !=null)
            {
                string directory = fi.DirectoryName;
                // Creating the folder first lets StreamWriter open a file in a directory that did
                // not exist yet.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            // With Append false the file is truncated on open. The using block disposes the writer
            // even if a child task throws partway through.
            using (StreamWriter SW = new StreamWriter(fileName, this.Append))
            {
                // The raw node field decides the mode, so a Node that expands to empty text still
                // takes the XPath branch.
                if (!string.IsNullOrEmpty(this.node))
                {
                    // Each selected node gets its own cloned scope, so the children of every pass
                    // run against that node, not the original data node.
                    foreach (XPathNavigator item in scope.DataNode.Select(xpath, scope.NamespaceManager))
                    {
                        Scope newScope = scope.Clone(item.CreateNavigator());

                        foreach (ITask task in this.Items)
                        {
                            object result = task.Execute(newScope);

                            if (result != null && result.GetType() != typeof(DataTable)) //No support for DataTable yet
                                SW.Write(result);
                        }
                    }
                }
                else
                {
                    foreach (ITask task in this.Items)
                    {
                        // In this mode results are passed to Write unfiltered;
                        // TextWriter.Write(object) writes nothing for null.
                        SW.Write(task.Execute(scope));
                    }
                }

                SW.Flush();
                SW.Close();
            }
            // The effect of the task is the file itself, so it produces no value for the caller.
            return null;
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// The attributes are written before the base call, because XmlWriter rejects attributes
        /// once element content has been written.
        /// </summary>
        protected override void XmlCompileCore(System.Xml.XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Path", this.Path);
            writer.WriteAttributeString("Append", this.Append.ToString());
            writer.WriteAttributeString("Node", this.Node);
            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, so Path
            // and Node become empty rather than null when absent.
            this.Path = xmlNavigator.GetAttribute("Path", "");
            // An absent Append attribute keeps the default append mode; when present it must be
            // True or False.
            string appendValue = xmlNavigator.GetAttribute("Append", "");
            if (!string.IsNullOrEmpty(appendValue))
            {
                this.Append = Convert.ToBoolean(appendValue);
            }
            // An absent Node leaves the task in single-pass mode at run time.
            this.Node = xmlNavigator.GetAttribute("Node", "");
            base.XmlParseCore(xmlNavigator);
        }

        #endregion
    }
}
