using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// The ds:SignedInfo of a signature: canonicalization method, signature method and
    /// references. Its methods are created on first read, the signature method from the
    /// signature's SignatureAlgorithm.
    /// </summary>
    public class SignedInfo : XmlBoundClass
    {
        private Signature signature;
        private string id;
        private CanonicalizationMethod canonicalizationMethod;
        private SignatureMethod signatureMethod;
        private List<Reference> references;

        public SignedInfo(Signature signature)
            : base(signature.OwnerDocument, NonLocalizedStrings.SignedInfo, XmlDSigConstants.XmlDigNamespaceUri)
        {
            this.signature = signature;
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("CanonicalizationMethod", XmlNodeType.Element);
            RegisterChild("SignatureMethod", XmlNodeType.Element);
            RegisterList("Reference", References);
        }

        /// <summary>
        /// Empty while it has no references; the two methods always have a default.
        /// </summary>
        public override bool IsEmpty()
        {
            return references == null || references.Count == 0;
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public CanonicalizationMethod CanonicalizationMethod
        {
            get
            {
                if (canonicalizationMethod == null)
                {
                    canonicalizationMethod = CanonicalizationMethod.Create(OwnerDocument, "http://www.w3.org/TR/2001/REC-xml-c14n-20010315");
                }
                return canonicalizationMethod;
            }
            set { canonicalizationMethod = value; }
        }

        public SignatureMethod SignatureMethod
        {
            get
            {
                if (signatureMethod == null)
                {
                    signatureMethod = SignatureMethod.Create(OwnerDocument, signature.SignatureAlgorithm);
                }
                return signatureMethod;
            }
            internal set { signatureMethod = value; }
        }

        public IList<Reference> References
        {
            get
            {
                if (references == null)
                {
                    references = new List<Reference>();
                }
                return references;
            }
        }

        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            if (element.LocalName == NonLocalizedStrings.Reference)
            {
                return new Reference(OwnerDocument);
            }
            return base.CreateChild(element);
        }

        /// <summary>
        /// The canonical octets that the signature value signs.
        /// </summary>
        public Stream GetCanonicalizedXml()
        {
            return Canonicalize(signature, GetXml());
        }

        /// <summary>
        /// Canonicalizes an element of the signature by the signature's canonicalization method,
        /// with the namespaces in scope at the signature element; a signature not yet placed in
        /// its document is taken to go under the document element, as an enveloped one does.
        /// </summary>
        internal static Stream Canonicalize(Signature signature, XmlElement element)
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.LoadXml(element.OuterXml);
            XmlElement context = signature.OwnerElement;
            if (context.ParentNode == null && signature.OwnerDocument.DocumentElement != null)
            {
                Reference.FixupNamespaceNodes(signature.OwnerDocument.DocumentElement, document.DocumentElement, true);
            }
            Reference.FixupNamespaceNodes(context, document.DocumentElement, true);
            Stream stream = signature.SignedInfo.CanonicalizationMethod.Canonicalize(document);
            stream.Position = 0;
            return stream;
        }
    }
}
