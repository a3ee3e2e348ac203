using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignaturePolicyIdentifier an XML Digital Signature
    /// </summary>
    /// <remarks>
    /// The SignaturePolicyIdentifier shall indicate that the signature is governed
    /// by the signature policy agreements.
    /// </remarks>
    public class SignaturePolicyIdentifier : XmlBoundClass
    {
        /// <summary>
        /// Encapsulates a SignaturePolicyId structure.
        /// </summary>
        private SignaturePolicyId signaturePolicyId;
        /// <summary>
        /// SignaturePolicyImplied is not registered as a child and is not checked in IsEmpty. Only
        /// SignaturePolicyId decides emptiness.
        /// </summary>
        private bool signaturePolicyImplied;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignaturePolicyIdentifier"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public SignaturePolicyIdentifier(XmlDocument ownerDocument)
            : base(ownerDocument, "SignaturePolicyIdentifier", XadesSignedXml.XadesNamespace1_3_2)
        {
            // SignaturePolicyId is the only registered child.
            RegisterChild("SignaturePolicyId", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            if (signaturePolicyId != null && !signaturePolicyId.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the signature policy id.
        /// </summary>
        /// <value>The signature policy id.</value>
        public SignaturePolicyId SignaturePolicyId
        {
            // This property is not created on first read. It is null until assigned, and then
            // IsEmpty returns true.
            get { return signaturePolicyId; }
            set { signaturePolicyId = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [signature policy implied].
        /// </summary>
        /// <value><c>true</c> if [signature policy implied]; otherwise, <c>false</c>.</value>
        public bool SignaturePolicyImplied
        {
            get { return signaturePolicyImplied; }
            set { signaturePolicyImplied = value; }
        }
    }
}
