using System.Xml;
using JALLELIX.Security.Cryptography.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an DigestAlgAndValue an XML Digital Signature
    /// </summary>
    public class DigestAlgAndValue : XmlBoundClass
    {
        /// <summary>
        /// Digest Method
        /// </summary>
        private DigestMethod digestMethod;
        private CryptoBinary digestValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigestAlgAndValue"/> class.
        /// </summary>
        public DigestAlgAndValue(XmlDocument ownerDocument, string localName)
            : base(ownerDocument, localName, XadesSignedXml.XadesNamespace1_3_2)
        {
            // Both children are in the XML-DSig namespace, even though this element is in the
            // XAdES namespace.
            RegisterChild("DigestMethod", XmlNodeType.Element, XadesSignedXml.XmlDsigNamespaceUri);
            RegisterChild("DigestValue", XmlNodeType.Element, XadesSignedXml.XmlDsigNamespaceUri);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // An object made non-empty only by a getter's default would still read as empty here,
            // because only values already held in the fields are checked.
            if( digestMethod != null && !digestMethod.IsEmpty() )
            {
                return false;
            }

            if( digestValue != null && !digestValue.IsEmpty() )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the type of digest.
        /// </summary>
        /// <value>The type of digest.</value>
        public DigestMethod DigestMethod
        {
            get 
            {
                // On first read the digest method defaults to SHA-1. From then on this object is
                // non-null, and it counts towards IsEmpty only if it is itself non-empty.
                if( digestMethod == null )
                {
                    digestMethod = JALLELIX.Security.Cryptography.Xml.DigestMethod.Create( OwnerDocument, XadesSignedXml.XmlDsigSHA1Url );
                }
                return digestMethod;
            }
            // The setters are internal, so outside callers change the contents of these objects
            // but never replace them.
            internal set
            {
                digestMethod = value;
            }
        }

        /// <summary>
        /// Digest's value.
        /// </summary>
        public CryptoBinary DigestValue
        {
            get 
            {
                // The value is created empty in the XML-DSig namespace under the element name
                // DigestValue.
                if( digestValue == null )
                {
                    digestValue = new CryptoBinary( OwnerDocument, "DigestValue", XadesSignedXml.XmlDsigNamespaceUri );
                }
                return digestValue;
            }
            internal set 
            { 
                digestValue = value; 
            }
        }
    }
}
