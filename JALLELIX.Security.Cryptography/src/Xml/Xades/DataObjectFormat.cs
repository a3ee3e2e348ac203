using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an DataObjectFormat an XML Digital Signature
    /// </summary>
    public class DataObjectFormat : XmlBoundClass
    {
        /// <summary>
        /// Reference to the signature
        /// </summary>
        private string objectReference;
        /// <summary>
        /// description
        /// </summary>
        private string description;
        /// <summary>
        /// Object Identifier
        /// </summary>
        private ObjectIdentifier objectIdentifier;
        /// <summary>
        /// MIME type
        /// </summary>
        private string mimeType;
        /// <summary>
        /// Encoding
        /// </summary>
        private string encoding;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataObjectFormat"/> class.
        /// </summary>
        public DataObjectFormat(XmlDocument ownerDocument ) : base( ownerDocument, "DataObjectFormat", XadesSignedXml.XadesNamespace1_3_2 )
        {
            // ObjectReference is an attribute. Every other part of this format is a child element.
            RegisterChild("ObjectReference", XmlNodeType.Attribute, true );
            RegisterChild("Description", XmlNodeType.Element);
            RegisterChild("ObjectIdentifier", XmlNodeType.Element);
            RegisterChild("MimeType", XmlNodeType.Element);
            RegisterChild("Encoding",XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // The object counts as empty only when every text field is null or empty and the
            // identifier is missing or empty. Any single non-empty field makes it non-empty.
            if (!string.IsNullOrEmpty(description))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(objectReference))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(mimeType))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(encoding))
            {
                return false;
            }

            // A created ObjectIdentifier with no content still leaves this object empty.
            if( objectIdentifier != null && !objectIdentifier.IsEmpty() )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the object reference.
        /// </summary>
        public string ObjectReference
        {
            get { return objectReference; }
            set { objectReference = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the object identifier.
        /// </summary>
        public ObjectIdentifier ObjectIdentifier
        {
            // The property is not created on first read, so it can return null until a value is
            // assigned.
            get { return objectIdentifier; }
            set { objectIdentifier = value; }
        }

        /// <summary>
        /// Gets or sets the type of the MIME.
        /// </summary>
        /// <value>The type of the MIME.</value>
        public string MimeType
        {
            get { return mimeType; }
            set { mimeType = value; }
        }

        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        public string Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }
    }
}
