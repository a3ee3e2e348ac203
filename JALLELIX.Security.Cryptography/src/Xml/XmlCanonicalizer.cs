/*
 * Canonicalizes one node by reloading its outer XML into a fresh document. In inclusive mode, when
 * the node is an element, it passes the original element and the copy's root to
 * Reference.FixupNamespaceNodes. It then runs the C14N or exclusive C14N transform chosen at
 * construction and returns the output stream.
 */
using System.IO;
using System.Xml;
using XmlDsigC14NTransform = System.Security.Cryptography.Xml.XmlDsigC14NTransform;
using XmlDsigExcC14NTransform = System.Security.Cryptography.Xml.XmlDsigExcC14NTransform;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Canonicalizes one node with its subtree, together with the namespaces in scope where it
    /// stands in its document.
    /// </summary>
    internal class XmlCanonicalizer
    {
        private bool withComments;
        private bool exclusive;

        public XmlCanonicalizer(bool withComments, bool exclusive)
        {
            this.withComments = withComments;
            this.exclusive = exclusive;
        }

        public Stream Canonicalize(XmlNode node)
        {
            XmlDocument document = new XmlDocument();
            // Must be set before LoadXml, or whitespace-only text is dropped and the canonical
            // bytes differ from the source.
            document.PreserveWhitespace = true;
            document.LoadXml(node.OuterXml);
            XmlElement element = node as XmlElement;
            // Exclusive C14N renders only the namespaces that are used, so the fixup is skipped
            // there; non-element nodes skip it too.
            if (element != null && !exclusive)
            {
                Reference.FixupNamespaceNodes(element, document.DocumentElement, true);
            }
            System.Security.Cryptography.Xml.Transform transform;
            if (exclusive)
            {
                transform = new XmlDsigExcC14NTransform(withComments);
            }
            else
            {
                transform = new XmlDsigC14NTransform(withComments);
            }
            transform.LoadInput(document);
            return (Stream)transform.GetOutput(typeof(Stream));
        }
    }
}
