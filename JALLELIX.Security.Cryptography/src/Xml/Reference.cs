/*
 * Describes one signed item: where it is (URI, Type, Id), how it is transformed, and its digest
 * method and value. To digest, it takes a document cached by SetReference or else resolves the
 * URI: empty means the owner document, a Manifest type loads the manifest, a bare or XPointer
 * fragment finds a data object or element by Id, and other URIs are fetched through the
 * signature's resolver. The document then goes through the explicit transforms, a plain save, or
 * an enveloped-signature transform, and the bytes are digested with the algorithm named by
 * DigestMethod.
 */
using System;
using System.IO;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for Reference.
    /// </summary>
    public class Reference : XmlBoundClass
    {
        // List of chars that are ignoreable in CanonicalXPointer.
        static readonly char[] whitespaceChars = { (char)0x20, (char)0x9, (char)0xD, (char)0xA };

        /// <summary>
        /// Read only when DigestMethod is first created; later changes don't reach an already
        /// created DigestMethod.
        /// </summary>
        private AlgorithmIdentifier digestAlgorithm;
        private CryptoBinary digestValue;
        private DigestMethod digestMethod;
        private TransformChain transforms;
        /// <summary>
        /// Set only by SetReference; when present, CalculateHashValue uses it instead of resolving
        /// the URI.
        /// </summary>
        private XmlDocument cachedReference;

        /// <summary>
        /// Empty string, not null, marks an absent value; GetReferencedObject compares URI with
        /// string.Empty.
        /// </summary>
        private string id = string.Empty;
        private string uri = string.Empty;
        private string type = string.Empty;

        public Reference(XmlDocument ownerDocument) :
            base(ownerDocument, NonLocalizedStrings.Reference, XmlDSigConstants.XmlDigNamespaceUri)
        {
            this.RegisterChild("Id", XmlNodeType.Attribute);
            this.RegisterChild("URI", XmlNodeType.Attribute, true);
            this.RegisterChild("Type", XmlNodeType.Attribute);
            this.RegisterChild("Transforms", XmlNodeType.Element);
            this.RegisterChild("DigestMethod", XmlNodeType.Element);
            this.RegisterChild("DigestValue", XmlNodeType.Element);
            // Default digest algorithm; its OID is mapped to a URI on first read of DigestMethod,
            // and that URI must be one DigestMethod.Create accepts or the read throws.
            digestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("1.3.14.3.2.26"), DerNull.Instance);
        }

        /// <summary>
        /// Id, URI and Type don't count; only transforms, digest method or digest value with
        /// content make the reference non-empty.
        /// </summary>
        public override bool IsEmpty()
        {
            if (this.transforms != null && !this.transforms.IsEmpty()) return false;
            if (this.digestMethod != null && !this.digestMethod.IsEmpty()) return false;
            if (this.digestValue != null && !this.digestValue.IsEmpty()) return false;
            return true;
        }


        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public string URI
        {
            get { return this.uri; }
            set { this.uri = value; }
        }

        public string Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public AlgorithmIdentifier DigestAlgorithm
        {
            get { return this.digestAlgorithm; }
            set { this.digestAlgorithm = value; }
        }

        public CryptoBinary DigestValue
        {
            get
            {
                if (this.digestValue == null)
                {
                    this.digestValue = new CryptoBinary(this.OwnerDocument, "DigestValue",
                        XmlDSigConstants.XmlDigNamespaceUri);
                }
                return this.digestValue;
            }
            internal set
            {
                this.digestValue = value;
            }
        }

        public DigestMethod DigestMethod
        {
            get
            {
                // Built once from the algorithm current at first read and kept until the internal
                // setter replaces it.
                if (this.digestMethod == null)
                {
                    this.digestMethod = JALLELIX.Security.Cryptography.Xml.DigestMethod.Create(this.OwnerDocument,
                        IdHelper.ExtractHashAlgorithmUri(this.digestAlgorithm.ObjectID.Id));
                }
                return this.digestMethod;
            }
            internal set
            {
                this.digestMethod = value;
            }
        }

        public TransformChain Transforms
        {
            get
            {
                // Merely checking Transforms.Count, as CalculateHashValue does, creates an empty
                // chain.
                if (this.transforms == null)
                {
                    this.transforms = new TransformChain(this.OwnerDocument);
                }
                return this.transforms;
            }
            internal set
            {
                this.transforms = value;
            }
        }

        private XmlDocument GetManifest(Signature signature)
        {
            XmlDocument manifest = new XmlDocument();
            manifest.PreserveWhitespace = true;
            manifest.XmlResolver = null;
            // Requires a non-empty URI; GetReferencedObject reaches this only after its empty
            // check.
            if (this.URI[0] == '#')
            {
                XmlElement element = signature.GetElementById(this.URI.Substring(1));
                if (element == null)
                {
                    throw new CryptographyException("Manifest targeted by Reference was not found: " + this.URI.Substring(1));
                }
                manifest.LoadXml(element.OuterXml);
                // OuterXml omits namespaces declared on ancestors, so every in-scope declaration,
                // default included, is copied onto the new root.
                FixupNamespaceNodes(element, manifest.DocumentElement, false);
            }
            else
            {
                // new Uri throws on a relative string, so a non-fragment manifest URI must be
                // absolute.
                Stream source = (Stream)signature.Resolver.GetEntity(new Uri(this.URI), null, typeof(Stream));
                manifest.Load(source);
            }
            return manifest;
        }


        internal static void FixupNamespaceNodes(XmlElement source, XmlElement destination, bool ignoreDefault)
        {
            // The namespace axis returns every namespace in scope on the source, inherited ones
            // too, as attribute nodes.
            foreach (XmlAttribute nsNode in source.SelectNodes("namespace::*"))
            {
                // The xml prefix is bound implicitly and is skipped.
                if (nsNode.LocalName == "xml")
                {
                    continue;
                }
                if (ignoreDefault && nsNode.LocalName == "xmlns")
                {
                    continue;
                }
                // Importing is needed because the node belongs to the source document;
                // SetAttributeNode replaces any declaration of the same name on the destination.
                destination.SetAttributeNode((XmlAttribute)destination.OwnerDocument.ImportNode(nsNode, true));
            }
        }

        internal void SetReference(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            this.cachedReference = new XmlDocument();
            this.cachedReference.PreserveWhitespace = true;
            this.cachedReference.LoadXml(element.OuterXml);
            // Namespaces come from the source document's root, not from the ancestors in between,
            // and the default namespace is left out.
            FixupNamespaceNodes(element.OwnerDocument.DocumentElement, this.cachedReference.DocumentElement, true);
        }

        internal static XmlDocument NormalizeDocument(Signature signature, string inputXml)
        {
            using (TextReader textReader = new StringReader(inputXml))
            {
                XmlDocument doc = new XmlDocument();
                doc.PreserveWhitespace = true;

                // While re-parsing the serialized text, DTDs are refused and external references
                // go through the signature's resolver.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = signature.Resolver;
                settings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create(textReader, settings, ""))
                {
                    doc.Load(reader);
                }

                return doc;
            }
        }


        internal XmlDocument GetReferencedObject(Signature signature)
        {
            XmlDocument source = null;
            // Cases are tried in order: empty URI, Manifest type, then by URI form, so a
            // Manifest-type reference with a fragment URI goes to GetManifest rather than the Id
            // lookup below.
            if (this.URI == string.Empty)
            {
                // "The URI attribute MAY be omitted, in which case the receiving application MUST know from the application context which XML object is being signed."
                source = this.OwnerDocument;
            }
            else if (Type == XmlDSigConstants.XmlDigNamespaceUri + "Manifest")
            {
                source = this.GetManifest(signature);
            }
            else
            {
                source = new XmlDocument();
                source.PreserveWhitespace = true;

                string id = null;
                if (this.URI.StartsWith("#xpointer"))
                {
                    // Ignore all whitespace
                    string pointer = String.Join("", (this.URI.Substring(9).Split(whitespaceChars)));
                    // A pointer not wrapped in parentheses becomes empty, matching neither case
                    // below and leaving id null.
                    if (pointer.Length < 2 || pointer[0] != '(' || pointer[pointer.Length - 1] != ')')
                    {
                        pointer = string.Empty;
                    }
                    else
                    {
                        pointer = pointer.Substring(1, pointer.Length - 2);
                    }
                    if (pointer == "/")
                    {
                        // "#xpointer(/)" selects the whole document
                        source = this.OwnerDocument;
                    }
                    else if (pointer.Length > 6 &&
                        pointer.StartsWith("id(") &&
                        pointer[pointer.Length - 1] == ')')
                    {
                        // Drops "id(" plus the opening quote, and the closing quote and
                        // parenthesis: "#xpointer(id('obj1'))" gives pointer "id('obj1')" of
                        // length 10, and Substring(4, 4) yields obj1.
                        id = pointer.Substring(4, pointer.Length - 6);
                    }
                }
                else if (this.URI[0] == '#')
                {
                    id = this.URI.Substring(1);
                }
                else
                {
                    Uri uri;
                    // A relative URI is resolved by the signature's resolver with no base URI
                    // before fetching.
                    if (!Uri.TryCreate(this.URI, UriKind.Absolute, out uri))
                    {
                        uri = signature.Resolver.ResolveUri(null, this.URI);
                    }
                    using (Stream stream = (Stream)signature.Resolver.GetEntity(uri, null, typeof(Stream)))
                        source.Load(stream);

                }

                if (id != null)
                {
                    XmlElement result = null;
                    // Data objects in the signature are searched first by exact Id, and only the
                    // first match is used.
                    foreach (DataObject dataObject in signature.Objects)
                    {
                        if (dataObject.Id == id)
                        {
                            source = NormalizeDocument(signature, dataObject.GetXml().OuterXml);
                            result = source.DocumentElement;
                            // The object is re-parsed on its own, so the signature namespace is
                            // declared on its root, and namespaces in scope on each element child
                            // are copied onto the root, default excluded.
                            result.SetAttribute("xmlns", XmlDSigConstants.XmlDigNamespaceUri);
                            foreach (XmlNode child in result.ChildNodes)
                            {
                                if (child.NodeType == XmlNodeType.Element)
                                {
                                    FixupNamespaceNodes(child as XmlElement, source.DocumentElement, true);
                                }
                            }
                            break;
                        }
                    }
                    if (result == null)
                    {
                        // Otherwise an element the signature finds by this Id is copied into a
                        // fresh document with its inherited non-default namespaces.
                        result = signature.GetElementById(id);
                        if (result != null)
                        {
                            source = NormalizeDocument(signature, result.OuterXml);
                            FixupNamespaceNodes(result, source.DocumentElement, true);
                        }
                    }
                    if (result == null)
                    {
                        // Neither a data object nor an element matched the Id, so the reference
                        // cannot be digested.
                        throw new CryptographyException(string.Format("Malformed reference object: {0}", id));
                    }
                }
            }

            return source;
        }

        internal byte[] CalculateHashValue(Signature signature)
        {
            // Calculate the hash
            Stream inputStream = null;
            // A document cached by SetReference takes priority over resolving the URI.
            XmlDocument document = this.cachedReference;
            if (document == null)
            {
                document = this.GetReferencedObject(signature);
            }
            if (this.Transforms.Count > 0)
            {
                // Explicit transforms receive the document and the SignedInfo canonicalization
                // method and produce the stream.
                inputStream = this.Transforms.ExecuteTransforms(document,
                    signature.SignedInfo.CanonicalizationMethod, null);
            }
            else if (this.URI.Length == 0 || this.URI[0] != '#')
            {
                // Whole-document or external references with no transforms are digested exactly as
                // written by XmlDocument.Save.
                inputStream = new MemoryStream();
                document.Save(inputStream);
            }
            else
            {
                // A same-document fragment with no transforms gets a single implicit
                // enveloped-signature transform, with the SignedInfo canonicalization method also
                // passed.
                Transform transform = Transform.Create(this.OwnerDocument, XmlDSigConstants.EnvelopedSignature);
                inputStream = TransformChain.ApplyTransform(document,
                    signature.SignedInfo.CanonicalizationMethod, transform);
            }
            if (inputStream == null)
            {
                throw new CryptographyException("Invalid transform.");
            }

            // Writing leaves the position at the end, so it is rewound for the digest to read from
            // the start.
            inputStream.Position = 0;
            // The algorithm URI from DigestMethod is turned back into an OID to pick the digest,
            // so DigestMethod's lazy creation may first run here.
            return DigestFactory.CreateDigest(
                IdHelper.GetOIDByAlgorithmUri(this.DigestMethod.Algorithm)).ComputeDigest(inputStream);
        }
    }
}
