using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an OCSPIdentifier an XML Digital Signature
    /// </summary>
    public class OCSPIdentifier : XmlBoundClass
    {
        /// <summary>
        /// The URI
        /// </summary>
        private string uri;
        /// <summary>
        /// Produced at
        /// </summary>
        private DateTime? producedAt;
        /// <summary>
        /// Responder ID
        /// </summary>
        private string responderID;

        /// <summary>
        /// Initializes a new instance of the <see cref="OCSPIdentifier"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public OCSPIdentifier(XmlDocument ownerDocument)
            : base(ownerDocument, "OCSPIdentifier", XadesSignedXml.XadesNamespace1_3_2)
        {
            // URI is an attribute. ResponderID and ProducedAt are child elements.
            RegisterChild("URI", XmlNodeType.Attribute);
            RegisterChild("ResponderID", XmlNodeType.Element);
            RegisterChild("ProducedAt", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Only ResponderID and ProducedAt make this non-empty. A URI by itself leaves the
            // identifier empty.
            if (!string.IsNullOrEmpty(responderID))
            {
                return false;
            }
            if (producedAt != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public string URI
        {
            get { return uri; }
            set { uri = value; }
        }

        /// <summary>
        /// Gets or sets the produced at.
        /// </summary>
        /// <value>The produced at.</value>
        public DateTime ProducedAt
        {
            get
            {
                // When unset, the getter returns DateTime.MinValue, not null. The field stays
                // null, so IsEmpty still treats it as absent.
                if (producedAt != null)
                {
                    return producedAt.Value;
                }
                return DateTime.MinValue;
            }
            set
            {
                // Any assignment, DateTime.MinValue included, makes the field non-null, and then
                // IsEmpty returns false.
                producedAt = value;
            }
        }

        /// <summary>
        /// Gets or sets the responder ID.
        /// </summary>
        /// <value>The responder ID.</value>
        public string ResponderID
        {
            get { return responderID; }
            set { responderID = value; }
        }
    }
}
