/*
 * Script task that reports whether a file exists. XmlParse reads the Path attribute, XmlCompile
 * writes it back as a FileExist element, and Execute expands the path through the scope before
 * checking it. A missing file gives a boxed false rather than an exception; only an empty expanded
 * path throws.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace JALLELIX.Xml.Scripting.Tasks.File
{
    public sealed class FileExistTask : ITask, IXmlSerializable
    {
        private string path;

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

        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            if (scope==null)
            {
                throw new ArgumentNullException("scope");
            }

            // Expansion happens on each execution, so one task can test a different file in each
            // scope it runs in.
            string finalPath = scope.ExpandValue(Path);
            if (string.IsNullOrEmpty(finalPath))
            {
                throw new ScriptingException("File Path not defined.");
            }

            // File.Exists also returns false for a directory, an invalid path or a path the
            // process may not read, so false does not prove the path is absent.
            if (System.IO.File.Exists(finalPath))
                return true;
            else
                return false;
        }

        #endregion

        #region IXMlserialzationObject Members

        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("FileExist");
            writer.WriteAttributeString("Path", this.Path);
            writer.WriteEndElement();
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            this.Path = xmlNavigator.GetAttribute("Path", "");
        }

        #endregion
    }
}
