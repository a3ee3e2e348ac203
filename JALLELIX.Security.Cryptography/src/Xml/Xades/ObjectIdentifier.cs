using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an ObjectIdentifier an XML Digital Signature
    /// </summary>
    public class ObjectIdentifier : XmlBoundClass
    {
        private AnyUri identifier;
        private string description;
        private DocumentationReferences documentationReferences;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectIdentifier"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public ObjectIdentifier(XmlDocument ownerDocument, string localName)
            : base(ownerDocument, localName, XadesSignedXml.XadesNamespace1_3_2)
        {
            // The element name comes from the caller, so one class covers differently named
            // identifier elements.
            RegisterChild("Identifier", XmlNodeType.Element);
            RegisterChild("Description", XmlNodeType.Element);
            RegisterChild("DocumentationReferences", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Each of the three parts can make the object non-empty on its own. Null parts are
            // skipped.
            if( identifier != null && !identifier.IsEmpty() )
            {
                return false;                
            }

            if (!string.IsNullOrEmpty(description))
            {
                return false;
            }

            if (documentationReferences != null && !documentationReferences.IsEmpty())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public AnyUri Identifier
        {
            get 
            {
                // Identifier is created on first read under the element name "Identifier". It has
                // no setter, so it can only be filled in place.
                if( identifier == null )
                {
                    identifier = new AnyUri( OwnerDocument, "Identifier" );
                }
                return identifier; 
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the documentation references.
        /// </summary>
        /// <value>The documentation references.</value>
        public DocumentationReferences DocumentationReferences
        {
            // This list is not created on first read, so callers must assign one before adding
            // references.
            get { return documentationReferences; }
            set { documentationReferences = value; }
        }
    }
}
