/*
 * Runs a nested task list and copies the XML it produces into the scope's data node through a set
 * of XPath node mappings. The source result may be a navigator or a string of XML, which is parsed
 * into a new document; anything else fails. Mappings and Source are created on first access and
 * are read from and written to child elements of the Copy element.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class CopyTask : ITask
    {
        private const string MAPPINGS_NODE_NAME = "Mappings";
        private const string SOURCE_NODE_NAME = "Source";
        Project project;
        TaskCollection source;
        XPathNodeMappingCollection mappings;

        public CopyTask(Project project)
        {
            this.project = project;
        }

        public TaskCollection Source
        {
            get
            {
                if (this.source == null)
                {
                    this.source = new TaskCollection(SOURCE_NODE_NAME, this.project);
                }
                return this.source;
            }
        }
        public XPathNodeMappingCollection Mappings
        {
            get
            {
                if (this.mappings == null)
                {
                    this.mappings = new XPathNodeMappingCollection(MAPPINGS_NODE_NAME);
                }
                return this.mappings;
            }
        }

        public object Execute(Scope scope)
        {
            // The result picks the path: a navigator is used directly, a non-empty string is
            // parsed, and null, an empty string or any other type ends in the ArgumentException
            // below.
            object result = this.Source.Run(scope);

            XPathNavigator navigator = result as XPathNavigator;
            if (navigator == null)
            {
                string xmlInResult = result as string;
                if (!string.IsNullOrEmpty(xmlInResult))
                {
                    // With the resolver set to null, parsing does not fetch external resources
                    // such as a DTD.
                    var document = new XmlDocument { XmlResolver = null };
                    document.LoadXml(xmlInResult);
                    navigator = document.CreateNavigator();
                }
            }

            if (navigator != null)
            {
                this.Mappings.CopyContents(navigator, scope.DataNode);
            }
            else
            {
                throw new ArgumentException("Source is not a xml \n" + result);
            }

            // The work is the change to scope.DataNode; the caller always gets null.
            return null;
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            // Children other than Mappings or Source are skipped; a repeated element is handed to
            // the same collection again.
            foreach (XPathNavigator navigator in xmlNavigator.SelectChildren(XPathNodeType.Element))
            {
                if (navigator.LocalName == MAPPINGS_NODE_NAME)
                {
                    this.Mappings.XmlParse(navigator);
                }
                else if (navigator.LocalName == SOURCE_NODE_NAME)
                {
                    this.Source.XmlParse(navigator);
                }
            }
        }

        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement("Copy");
            this.Mappings.XmlCompile(writer, options);
            this.Source.XmlCompile(writer, options);
            writer.WriteEndElement();
        }
    }
}
