using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an OCSPRef an XML Digital Signature
    /// </summary>
    public class OCSPRef : XmlBoundClass
    {
        private OCSPIdentifier ocspIdentifier;
        private DigestAlgAndValue digestAlgAndValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="OCSPRef"/> class.
        /// </summary>
        public OCSPRef(XmlDocument ownerDocument)
            : base(ownerDocument, "OCSPRef", XadesSignedXml.XadesNamespace1_3_2)
        {
            RegisterChild("OCSPIdentifier", XmlNodeType.Element);
            RegisterChild("DigestAlgAndValue", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // The reference is non-empty if either the identifier or the digest has content.
            if (ocspIdentifier != null && !ocspIdentifier.IsEmpty())
            {
                return false;
            }

            if (digestAlgAndValue != null && !digestAlgAndValue.IsEmpty())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the OCSP identifier.
        /// </summary>
        /// <value>The OCSP identifier.</value>
        public OCSPIdentifier OCSPIdentifier
        {
            get
            {
                if (ocspIdentifier == null)
                {
                    // The identifier is created on first read, so chains such as
                    // OCSPIdentifier.ProducedAt = ... work on a new reference.
                    ocspIdentifier = new OCSPIdentifier(OwnerDocument);
                }
                return ocspIdentifier;
            }
            internal set
            {
                ocspIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the digest alg and value.
        /// </summary>
        /// <value>The digest alg and value.</value>
        public DigestAlgAndValue DigestAlgAndValue
        {
            get
            {
                if (digestAlgAndValue == null)
                {
                    // The digest object is created under the local name "DigestAlgAndValue". Its
                    // algorithm defaults through DigestAlgAndValue to SHA-1.
                    digestAlgAndValue = new DigestAlgAndValue(OwnerDocument, "DigestAlgAndValue");
                }
                return digestAlgAndValue;
            }
            internal set
            {
                digestAlgAndValue = value;
            }
        }
    }
}
