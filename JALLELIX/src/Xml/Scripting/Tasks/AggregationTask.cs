/*
 * Base for tasks that select nodes with an XPath from the scope's data node and reduce them to one
 * value. Execute expands the stored expression, ProcessXPath runs it against scope.DataNode, and
 * ProcessNodes, which derived tasks override, turns the iterator into the result. XmlParse and
 * XmlCompile read and write the expression as the element's content, with hooks for attributes
 * that derived tasks add.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public abstract class AggregationTask : ITask
    {
        private string xpath;
        private string xmlNodeName;

        protected AggregationTask(string xmlNodeName)
        {
            this.xmlNodeName = xmlNodeName;
        }

        [XPathSpec(true)]
        public string XPath
        {
            get { return this.xpath; }
            set { this.xpath = value; }
        }

        public object Execute(Scope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            // The stored expression is checked before expansion; its expanded form is not checked
            // again.
            if (string.IsNullOrEmpty(xpath))
            {
                throw new ArgumentException(Strings.RequiredXPathValueIsMissing);
            }

            string xpathExpression = scope.ExpandValue(this.xpath);

            return this.ProcessXPath(scope, xpathExpression);
        }

        protected virtual object ProcessXPath(Scope scope, string xpath)
        {
            XPathNodeIterator nodes = scope.DataNode.Select(xpath);
            return this.ProcessNodes(scope, nodes);
        }

        /// <summary>
        /// The default result is null; derived tasks override this to aggregate the nodes.
        /// </summary>
        protected virtual object ProcessNodes(Scope scope, XPathNodeIterator nodes)
        {
            return null;
        }

        public string XmlNodeName
        {
            get { return this.xmlNodeName; }
        }


        protected virtual void XmlParseCore(XPathNavigator xmlNavigator)
        { }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if(xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            this.XmlParseCore(xmlNavigator);
            // Fills the xpath field through the out parameter, after the derived hook has read its
            // attributes.
            Scope.IsHavingCData(xmlNavigator, out this.xpath);
        }


        protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {

        }
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement(this.xmlNodeName);
            // The hook must run before WriteCData, because XmlWriter accepts attributes only
            // before any element content is written.
            this.XmlCompileCore(writer, options);
            writer.WriteCData(this.xpath);
            writer.WriteEndElement();
        }
    }
}
