using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignedProperties an XML Digital Signature
    /// </summary>
    public class SignedProperties : XmlBoundClass
    {
        private string id;
        private SignedSignatureProperties signedSignatureProperties;
        private SignedDataObjectProperties signedDataObjectProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignedProperties"/> class.
        /// </summary>
        public SignedProperties(XmlDocument ownerDocument)
            : base(ownerDocument, "SignedProperties", XadesSignedXml.XadesNamespace1_3_2)
        {
            // Id is an attribute. The two property groups are child elements.
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("SignedSignatureProperties", XmlNodeType.Element);
            RegisterChild("SignedDataObjectProperties", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Id does not affect emptiness. Either property group with content makes the object
            // non-empty.
            if (signedDataObjectProperties != null && !signedDataObjectProperties.IsEmpty())
            {
                return false;
            }

            if (signedSignatureProperties != null && !signedSignatureProperties.IsEmpty())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the signed signature properties.
        /// </summary>
        /// <value>The signed signature properties.</value>
        public SignedSignatureProperties SignedSignatureProperties
        {
            get 
            {
                if( signedSignatureProperties == null )
                {
                    // The signature properties are created on first read, so nested values can be
                    // set without any setup.
                    signedSignatureProperties = new SignedSignatureProperties( OwnerDocument );
                }
                return signedSignatureProperties; 
            }
            internal set 
            { 
                signedSignatureProperties = value; 
            }
        }

        /// <summary>
        /// Gets or sets the signed data object properties.
        /// </summary>
        /// <value>The signed data object properties.</value>
        public SignedDataObjectProperties SignedDataObjectProperties
        {
            get 
            {
                if( signedDataObjectProperties == null )
                {
                    // The data object properties are created on first read. Their lists start
                    // empty, so the object stays empty until an entry is added.
                    signedDataObjectProperties = new SignedDataObjectProperties( OwnerDocument );
                }
                return signedDataObjectProperties; 
            }
            internal set 
            { 
                signedDataObjectProperties = value; 
            }
        }
    }
}
