using System;
using System.Xml;
using JALLELIX.Security.Cryptography.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an HashDataInfo an XML Digital Signature
    /// </summary>
    public class HashDataInfo : XmlBoundClass
    {
        /// <summary>
        /// object's URI
        /// </summary>
        private string uri;
        /// <summary>
        /// specific selection or transformation of XML and non-XML object
        /// </summary>
        private TransformChain transforms;

        /// <summary>
        /// Initializes a new instance of the <see cref="HashDataInfo"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public HashDataInfo( XmlDocument ownerDocument ) : base( ownerDocument, "HashDataInfo", XadesSignedXml.XadesNamespace1_3_2 )
        {
            // The attribute is registered in lower case as "uri". Include and ReferenceInfo
            // register "URI".
            RegisterChild("uri", XmlNodeType.Attribute);
            // Transforms comes from the XML-DSig namespace, not the XAdES one.
            RegisterChild("Transforms", XmlNodeType.Element, XadesSignedXml.XmlDsigNamespaceUri);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // A Uri or a non-empty set of transforms makes the instance non-empty.
            if( !string.IsNullOrEmpty( uri ) )
            {
                return false;
            }
            if( transforms != null && !transforms.IsEmpty() )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public string Uri
        {
            get{ return this.uri; }
            set{ this.uri = value; }
        }

        /// <summary>
        /// Gets the transforms.
        /// </summary>
        /// <value>The transforms.</value>
        public TransformChain Transforms
        {
            get
            {
                // The transform chain is created on first read. Code that only reads it still
                // leaves the object empty until a transform is added.
                if( transforms == null )
                {
                    transforms = new TransformChain( this.OwnerDocument );
                }
                return transforms;
            }
        }
    }
}
