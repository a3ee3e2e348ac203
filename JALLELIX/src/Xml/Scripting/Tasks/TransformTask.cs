/*
 * Runs an XSLT stylesheet over data taken from the scope and returns the result either as text or
 * as parsed XML. The stylesheet comes from a nested value task and the data from an expression
 * resolved through the scope; each may be a navigator or a string of XML, but not a node list.
 * Named arguments are resolved on every run and passed as XSLT parameters. The stylesheet is
 * compiled again on each Execute, and the output method it declares decides whether the result is
 * parsed back into a document.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class TransformTask : ITask
    {
        /// <summary>
        /// How parsed XML output is returned: as the navigator itself, or as its inner or outer
        /// markup in a string.
        /// </summary>
        public enum NodeReturnType
        {
            XmlNode,
            InnerXml,
            OuterXml
        }

        private const string SheetElement = "StyleSheet";
        private const string DataAttribute = "Data";
        private const string ReturnTypeName = "ReturnType";

        private Project project;
        private ValueBasedTask stylesheet;
        private string data;
        private TransformArgumentCollection arguments;
        /// <summary>
        /// Defaults to XmlNode, the first member, and XmlParse resets it to that value when the
        /// attribute is absent.
        /// </summary>
        private NodeReturnType returnType;

        public TransformTask(Project project)
        {
            this.project = project;
        }

        public ValueBasedTask StyleSheet
        {
            get
            {
                if (this.stylesheet == null)
                {
                    this.stylesheet = new ValueBasedTask(SheetElement, this.project);
                }
                return this.stylesheet;
            }
        }

        [XPathSpec(true)]
        public string Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        public TransformArgumentCollection Arguments
        {
            get
            {
                if (this.arguments == null)
                {
                    this.arguments = new TransformArgumentCollection();
                }
                return this.arguments;
            }
        }

        public NodeReturnType ReturnType
        {
            get { return this.returnType; }
            set { this.returnType = value; }
        }

        public object Execute(Scope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            object template = StyleSheet.Value.Execute(scope);
            if (template == null)
            {
                throw new ArgumentNullException(SheetElement);
            }
            if (template is XPathNodeIterator)
            {
                throw new ArgumentException("StyleSheet cannot be a nodelist");
            }

            string script;
            // A navigator contributes its InnerXml, the markup of its children without its own
            // tag; a navigator on a document root yields the whole document.
            if (template is XPathNavigator)
                script = (template as XPathNavigator).InnerXml;
            else
                script = template.ToString();

            using (StringReader stringReader = new StringReader(script))
            {
                using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
                {
                    // External resources are not resolved while the stylesheet is read.
                    xmlReader.XmlResolver = null;

                    XslCompiledTransform transformer = new XslCompiledTransform();
                    // Loading without XsltSettings uses the defaults, which leave the document()
                    // function and embedded script disabled.
                    transformer.Load(xmlReader);

                    //Data
                    object data = scope.FinalValue(this.data);
                    if (data == null)
                    {
                        throw new ArgumentNullException(DataAttribute);
                    }
                    if (data is XPathNodeIterator)
                    {
                        throw new ArgumentException("Data cannot be a nodelist");
                    }
                    // A navigator is used as it is; any other value is turned into text and
                    // parsed, so a plain string must be a whole XML document.
                    XPathNavigator data_nav = data as XPathNavigator;
                    if(data_nav==null)
                    {
                        XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };
                        xmlDocument.LoadXml(data.ToString());
                        data_nav = xmlDocument.CreateNavigator();
                    }

                    string output;
                    
                    using (StringWriter stringWriter = new StringWriter())
                    {
                        // Arguments are resolved on every run, so their values can change between
                        // runs of the same task.
                        XsltArgumentList argList = GetXslArgumentList(scope);
                        // ReadSubtree limits the input to the navigator's current node and its
                        // descendants, so a navigator on an inner node transforms only that
                        // subtree.
                        transformer.Transform(data_nav.ReadSubtree(), argList, stringWriter);
                        output = stringWriter.ToString();
                    }
                    
                    // Only XML output is parsed back into a document. Text and HTML output are
                    // returned as they were written, which is why ReturnType has no effect for
                    // those methods. Without an output method, output that does not parse or has
                    // an html root element is taken as text or HTML.
                    XmlOutputMethod method = transformer.OutputSettings.OutputMethod;
                    if (method == XmlOutputMethod.Xml || method == XmlOutputMethod.AutoDetect)
                    {
                        XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };
                        try
                        {
                            xmlDocument.LoadXml(output);
                        }
                        catch (XmlException) when (method == XmlOutputMethod.AutoDetect)
                        {
                            return output;
                        }
                        // The html check ignores case and requires a root with no namespace, so an
                        // XHTML root in its namespace is still treated as XML.
                        if (method == XmlOutputMethod.AutoDetect && xmlDocument.DocumentElement.NamespaceURI.Length == 0 &&
                            string.Equals(xmlDocument.DocumentElement.LocalName, "html", StringComparison.OrdinalIgnoreCase))
                        {
                            return output;
                        }
                        // The navigator is positioned on the document node, not on the document
                        // element.
                        XPathNavigator nav = xmlDocument.CreateNavigator();
                        switch (this.returnType)
                        {
                            case NodeReturnType.InnerXml:
                                return nav.InnerXml;
                            case NodeReturnType.OuterXml:
                                return nav.OuterXml;
                            default:
                                return nav;
                        }
                    }

                    return output;
                }
            }
        }
        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            // Data is stored unresolved and goes through scope.FinalValue only at execution.
            this.data = xmlNavigator.GetAttribute(DataAttribute, "");

            string returnType = xmlNavigator.GetAttribute(ReturnTypeName, "");
            if (!string.IsNullOrEmpty(returnType))
            {
                // Parsing is case-sensitive, and an unknown name throws.
                this.returnType = (NodeReturnType)Enum.Parse(typeof(NodeReturnType), returnType);
            }
            else
            {
                this.returnType = NodeReturnType.XmlNode;
            }

            // A bare name finds only a direct child element named StyleSheet; without one, parsing
            // fails.
            XPathNavigator styleNavigator = xmlNavigator.SelectSingleNode(SheetElement);
            if (styleNavigator == null)
            {
                throw new ArgumentNullException(SheetElement);
            }
            StyleSheet.XmlParse(styleNavigator);

            // Arguments are optional; when the element is absent, the collection is left as it
            // was.
            XPathNavigator argNavigator = xmlNavigator.SelectSingleNode("Arguments");
            if (argNavigator != null)
            {
                this.Arguments.XmlParse(argNavigator);
            }
        }
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("Transform");

            writer.WriteAttributeString(DataAttribute, this.data);
            writer.WriteAttributeString(ReturnTypeName, this.returnType.ToString());

            this.StyleSheet.XmlCompile(writer, options);
            // Arguments is always written through its getter, even when the collection is empty.
            this.Arguments.XmlCompile(writer, options);

            writer.WriteEndElement();
        }
        private XsltArgumentList GetXslArgumentList(Scope scope)
        {
            XsltArgumentList list = new XsltArgumentList();
            foreach (TransformArgument item in this.Arguments)
            {
                // A blank name fails the whole run before the transform starts.
                if (string.IsNullOrEmpty(item.Name))
                {
                    throw new ScriptingException(Strings.RequiredArgumentNameIsMissing);
                }
                object value = scope.FinalValue(item.Value);
                // Every value is passed as a string in the empty namespace; Convert.ToString turns
                // null into an empty string, so an unresolved value becomes an empty parameter.
                list.AddParam(item.Name, "", Convert.ToString(value));
            }
            return list;
        }
    }
}
