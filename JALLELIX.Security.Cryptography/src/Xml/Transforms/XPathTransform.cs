/*
 * Filters nodes by an XPath expression for the signature transform chain. Any input becomes a
 * stream, with node lists and documents canonicalized with comments first. That stream is parsed
 * into a fresh whitespace-preserving XmlDocument. Every node and attribute is then tested against
 * the expression wrapped in boolean(), and the matches plus all namespace nodes form the result.
 * The expression lives in a lazily created XPath child that is loaded from and written back to the
 * transform element.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Security.Cryptography;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.Transforms {
    public class XPathTransform : Transform {
        private XPath xpath;
        private XmlNamespaceManager nsManager;

        /// <summary>
        /// Candidates: the root and every node below it, plus every attribute, each tested against
        /// the expression in turn.
        /// </summary>
        private const string SelectAllNodesXPath = "//. | //@*";
        private const string SelectAllNamespaces = "//namespace::*";
        private const string MatchingXPath = "boolean({0})";

        public XPathTransform(XmlDocument ownerDocument) : base(ownerDocument, "http://www.w3.org/TR/1999/REC-xpath-19991116", new Type[] {
            typeof(Stream), typeof(XmlNodeList), typeof(XmlDocument)
        }) {
        }

        /// <summary>
        /// Created against the owner document on first read, so any read makes an XPath child that
        /// InternalUpdateElement will later write.
        /// </summary>
        public XPath XPath {
            get {
                if (xpath == null)
                    xpath = new XPath(OwnerDocument);
                return xpath;
            }
        }

        public XmlNamespaceManager NamespaceManager {
            get {
                if (nsManager == null) {
                    nsManager = new XmlNamespaceManager(OwnerDocument.NameTable);
                }
                return nsManager;
            }
            set { nsManager = value; }
        }

        protected override object Perform(XmlDocument ownerDoc, Object input, Type inputType) {
            Stream stream = input as Stream;
            if (stream != null) {
                return TransformStream(stream);
            }
            XmlNodeList xmlNodeList = input as XmlNodeList;
            if (xmlNodeList != null) {
                return TransformStream(Canonicalize(xmlNodeList, true, false));
            }
            XmlDocument xmlDocument = input as XmlDocument;
            if (xmlDocument != null) {
                return TransformStream(Canonicalize(xmlDocument, true, false));
            }
            throw new CryptographyException("Invalid input type.");
        }

        private XmlNodeList Transform(XPathNavigator navigator) {
            // The stored expression is wrapped, e.g. self::text() becomes boolean(self::text()),
            // and evaluated with each candidate as context. nsManager is read as a field, so a
            // manager is used only if NamespaceManager was read or set beforehand.
            XPathExpression xPathExpression = XPathExpression.Compile(String.Format(MatchingXPath, this.XPath.Value), nsManager);
            NodeList nodeList = new NodeList();
            XPathNodeIterator xPathNodeIterator = navigator.Select(SelectAllNodesXPath);
            foreach (XPathNavigator navigator2 in xPathNodeIterator) {
                object result = navigator2.Evaluate(xPathExpression);
                if ((bool)result) {
                    nodeList.Add(navigator2);
                }
            }
            // Namespace nodes of every element are added without being tested against the
            // expression.
            XPathNodeIterator namespaces = navigator.Select(SelectAllNamespaces);
            foreach (XPathNavigator nav in namespaces) {
                nodeList.Add(nav);
            }
            return nodeList;
        }

        private XmlNodeList TransformStream(Stream input) {
            XmlDocument xmlDocument = new XmlDocument();
            // Whitespace is preserved so that whitespace-only text nodes stay candidates for the
            // filter.
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.Load(input);
            XPathNavigator navigator = xmlDocument.CreateNavigator();
            return Transform(navigator);
        }

        protected override void InternalLoadXml(XmlElement element) {
            base.InternalLoadXml(element);
            foreach (XmlNode child in element.ChildNodes) {
                if (child.NodeType == XmlNodeType.Element && child.NamespaceURI == "http://www.w3.org/2000/09/xmldsig#") {
                    if (child.LocalName == "XPath") {
                        this.XPath.LoadXml(child as XmlElement);
                    }
                }
            }
        }

        protected override void InternalUpdateElement(XmlElement element) {
            base.InternalUpdateElement(element);
            // Checks the field, not the property, so an XPath child is written only if one was
            // loaded or requested.
            if (xpath != null) {
                this.UpdateChild(xpath);
            }
        }
    }
}
