using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignerRole an XML Digital Signature
    /// </summary>
    public class SignerRole : XmlBoundClass
    {
        private AnyTypeList claimedRoles;
        private AnyTypeList certifiedRoles;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignerRole"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public SignerRole(XmlDocument ownerDocument)
            : base(ownerDocument, "SignerRole", XadesSignedXml.XadesNamespace1_3_2)
        {
            // Both role lists are optional, and either one with content makes the role non-empty.
            RegisterChild("ClaimedRoles", XmlNodeType.Element);
            RegisterChild("CertifiedRoles", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            if (claimedRoles != null && !claimedRoles.IsEmpty())
            {
                return false;
            }
            if (certifiedRoles != null && !certifiedRoles.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the claimed roles.
        /// </summary>
        /// <value>The claimed roles.</value>
        public AnyTypeList ClaimedRoles
        {
            get
            {
                if (claimedRoles == null)
                {
                    // The claimed roles list is created on first read in the XAdES namespace.
                    claimedRoles = new AnyTypeList(OwnerDocument, "ClaimedRoles", XadesSignedXml.XadesNamespace1_3_2);
                }
                return claimedRoles;
            }
            // This setter is public, unlike CertifiedRoles, whose setter is internal. A null
            // assignment is replaced with a new list on the next read.
            set { claimedRoles = value; }
        }

        /// <summary>
        /// Gets or sets the certified roles.
        /// </summary>
        /// <value>The certified roles.</value>
        public AnyTypeList CertifiedRoles
        {
            get
            {
                if (certifiedRoles == null)
                {
                    // The certified roles list is created on first read in the XAdES namespace.
                    certifiedRoles = new AnyTypeList(OwnerDocument, "CertifiedRoles", XadesSignedXml.XadesNamespace1_3_2);
                }
                return certifiedRoles;
            }
            internal set { certifiedRoles = value; }
        }
    }
}
