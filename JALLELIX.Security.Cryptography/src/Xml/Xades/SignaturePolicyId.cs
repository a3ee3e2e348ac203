using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignaturePolicyId an XML Digital Signature
    /// </summary>
    public class SignaturePolicyId : XmlBoundClass
    {
        private ObjectIdentifier sigPolicyId;
        private TransformChain transforms;
        private DigestAlgAndValue sigPolicyHash;
        private AnyUriList sigPolicyQualifiers;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignaturePolicyId"/> class.
        /// </summary>
        public SignaturePolicyId(XmlDocument ownerDocument)
            : base(ownerDocument, "SignaturePolicyId", XadesSignedXml.XadesNamespace1_3_2)
        {
            RegisterChild("SigPolicyId", XmlNodeType.Element);
            RegisterChild("Transforms", XmlNodeType.Element);
            RegisterChild("SigPolicyHash", XmlNodeType.Element);
            // SigPolicyQualifiers is registered in the XAdES namespace, like the other three
            // children.
            RegisterChild("SigPolicyQualifiers", XmlNodeType.Element, XadesSignedXml.XadesNamespace1_3_2);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Any one part with content makes the policy id non-empty. Null parts are skipped.
            if (sigPolicyId != null && !sigPolicyId.IsEmpty())
            {
                return false;
            }
            if (transforms != null && !transforms.IsEmpty())
            {
                return false;
            }
            if (sigPolicyHash != null && !sigPolicyHash.IsEmpty())
            {
                return false;
            }
            if (sigPolicyQualifiers != null && !sigPolicyQualifiers.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the sig policy id.
        /// </summary>
        /// <remarks>
        /// The SigPolicyId contains an identifier for the signature policy.
        /// </remarks>
        /// <value>The sig policy id.</value>
        public ObjectIdentifier SigPolicyId
        {
            // None of these properties are created on first read. All four stay null until the
            // caller assigns them.
            get { return sigPolicyId; }
            set { sigPolicyId = value; }
        }

        /// <summary>
        /// Gets or sets the transforms.
        /// </summary>
        /// <remarks>
        /// The Transforms element contains the transforms to obtain the canonical form of 
        /// the signature policy document.
        /// </remarks>
        /// <value>The transforms.</value>
        public TransformChain Transforms
        {
            get { return transforms; }
            set { transforms = value; }
        }

        /// <summary>
        /// Gets or sets the sig policy hash.
        /// </summary>
        /// <remarks>
        /// The SigPolicyHash contains the hash value of the signature policy document.
        /// </remarks>
        /// <value>The sig policy hash.</value>
        public DigestAlgAndValue SigPolicyHash
        {
            get { return sigPolicyHash; }
            set { sigPolicyHash = value; }
        }

        /// <summary>
        /// Gets or sets the sig policy qualifiers.
        /// </summary>
        /// <remarks>
        /// Each optional specific usage is identified through a URI.
        /// </remarks>
        /// <value>The sig policy qualifiers.</value>
        public AnyUriList SigPolicyQualifiers
        {
            get { return sigPolicyQualifiers; }
            set { sigPolicyQualifiers = value; }
        }
    }
}
