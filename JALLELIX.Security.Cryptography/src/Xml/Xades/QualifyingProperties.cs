using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an QualifyingProperties an XML Digital Signature
    /// </summary>
    /// <remarks>
    /// The QualifyingProperties element will be represented by the QualifyingProperties Element
    /// Type. QualifyingProperties element is the basic unprotected container of signed XAdES
    /// properties.
    /// </remarks>
    public class QualifyingProperties : XmlBoundClass
    {
        /// <summary>
        /// Id attribute
        /// </summary>
        private string id;
        /// <summary>
        /// Target
        /// </summary>
        private string target;
        private SignedProperties signedProperties;
        private UnsignedProperties unsignedProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifyingProperties"/> class.
        /// </summary>
        public QualifyingProperties(XmlDocument ownerDocument) : base( ownerDocument, "QualifyingProperties", XadesSignedXml.XadesNamespace1_3_2 )
        {
            // Id and Target are attributes. Per the Target remarks, Target must equal the Id of
            // the ds:Signature element these properties belong to.
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("Target", XmlNodeType.Attribute);
            RegisterChild("SignedProperties", XmlNodeType.Element);
            RegisterChild("UnsignedProperties", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Id and Target do not affect emptiness. Only signed or unsigned properties with
            // content make the container non-empty.
            if( signedProperties != null && !signedProperties.IsEmpty() )
            {
                return false;
            }

            if( unsignedProperties != null && !unsignedProperties.IsEmpty() )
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
        /// Gets or sets the target Id.
        /// </summary>
        /// <remarks>
        /// The Target attribute shall be set to the value of the Id attribute of the ds:Signature
        /// element which applies to this QualifyingProperties.
        /// </remarks>
        /// <value>The target.</value>
        public string Target
        {
            get { return target; }
            set { target = value; }
        }

        /// <summary>
        /// Gets or sets the signed properties.
        /// </summary>
        /// <value>The signed properties.</value>
        public SignedProperties SignedProperties
        {
            get 
            {
                // The signed properties are created on first read and share this object's owner
                // document, so nested setters work without any setup.
                if( signedProperties == null )
                {
                    signedProperties = new SignedProperties( OwnerDocument );
                }
                return signedProperties; 
            }
            // The setter is internal, so outside code fills the existing object and does not
            // replace it.
            internal set { signedProperties = value; }
        }

        /// <summary>
        /// Gets or sets the unsigned properties.
        /// </summary>
        /// <value>The unsigned properties.</value>
        public UnsignedProperties UnsignedProperties
        {
            get 
            {
                if( unsignedProperties == null )
                {
                    // The unsigned properties are created on first read, like the signed
                    // properties. The object stays empty until something inside it gets content.
                    unsignedProperties = new UnsignedProperties( OwnerDocument );
                }
                return unsignedProperties; 
            }
            internal set 
            { 
                unsignedProperties = value; 
            }
        }
    }
}
