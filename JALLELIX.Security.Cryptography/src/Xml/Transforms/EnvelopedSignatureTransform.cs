using System;
using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Transforms {
    /// <summary>
    /// Enveloped-signature transform: returns a copy of the input document without its
    /// ds:Signature elements, so a signature placed in the document it signs is left out of the
    /// digest.
    /// </summary>
    internal class EnvelopedSignatureTransform : Transform {

        public EnvelopedSignatureTransform(XmlDocument ownerDocument) : base(ownerDocument, XmlDSigConstants.EnvelopedSignature, new Type[] {
            typeof(XmlDocument)
        }) {
        }

        protected override object Perform(XmlDocument ownerDoc, Object input, Type inputType) {
            XmlDocument source = (XmlDocument)input;
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.LoadXml(source.OuterXml);
            List<XmlNode> signatures = new List<XmlNode>();
            foreach (XmlNode node in document.GetElementsByTagName("Signature", XmlDSigConstants.XmlDigNamespaceUri)) {
                signatures.Add(node);
            }
            foreach (XmlNode node in signatures) {
                if (node.ParentNode != null) {
                    node.ParentNode.RemoveChild(node);
                }
            }
            return document;
        }
    }
}
