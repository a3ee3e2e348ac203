using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an Include an XML Digital Signature
    /// </summary>
    public class Include : XmlBoundClass
    {
        /// <summary>
        /// Include's URI
        /// </summary>
        private string uri;
        private bool referencedData;

        /// <summary>
        /// Initializes a new instance of the <see cref="Include"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public Include( XmlDocument ownerDocument ) : base( ownerDocument, "Include", XadesSignedXml.XadesNamespace1_3_2 )
        {
            // URI and referencedData are both attributes. The first letters differ in case, and
            // the names must match the XML exactly.
            RegisterChild("URI", XmlNodeType.Attribute);
            RegisterChild("referencedData", XmlNodeType.Attribute);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // ReferencedData does not count toward emptiness. Only a non-empty Uri makes this
            // object non-empty.
            if( !string.IsNullOrEmpty(uri ) )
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
            get { return uri; }
            set { uri = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [referenced data].
        /// </summary>
        /// <value><c>true</c> if [referenced data]; otherwise, <c>false</c>.</value>
        public bool ReferencedData
        {
            get { return referencedData; }
            set { referencedData = value; }
        }
    }
}
