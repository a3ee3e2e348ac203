using System;
using System.Xml;
using JALLELIX.Security.Cryptography.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an EncapsulatedPKIData an XML Digital Signature
    /// </summary>
    public class EncapsulatedPKIData : CryptoBinary
    {
        /// <summary>
        /// New instances start with this Encoding URI. It stays until a caller changes the Encoding
        /// property.
        /// </summary>
        private string encoding = "http://uri.etsi.org/01903/v1.2.2#DER";

        /// <summary>
        /// Initializes a new instance of the <see cref="EncapsulatedPKIData"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public EncapsulatedPKIData( XmlDocument ownerDocument, string localName ) :base( ownerDocument, localName, XadesSignedXml.XadesNamespace1_3_2 )
        {
            // Encoding is written as an attribute of the element, next to the encoded bytes.
            RegisterChild("Encoding", XmlNodeType.Attribute);
        }

        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        /// <value>The encoding.</value>
        public string Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }
    }
}
