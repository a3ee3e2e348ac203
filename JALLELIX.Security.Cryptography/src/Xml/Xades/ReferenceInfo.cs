using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an ReferenceInfo an XML Digital Signature
    /// </summary>
    public class ReferenceInfo : DigestAlgAndValue
    {
        /// <summary>
        /// These fields add Id and URI attributes on top of the inherited DigestMethod and
        /// DigestValue children.
        /// </summary>
        private string uri;
        private string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceInfo"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public ReferenceInfo( XmlDocument ownerDocument ) : base( ownerDocument, "ReferenceInfo" )
        {
            // Id and URI do not change IsEmpty, which is inherited and looks only at the digest.
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("URI", XmlNodeType.Attribute);
        }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        public string Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value;}
        }
    }
}
