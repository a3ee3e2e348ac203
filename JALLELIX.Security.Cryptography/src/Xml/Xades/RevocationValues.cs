using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an RevocationValues an XML Digital Signature
    /// </summary>
    public class RevocationValues : XmlBoundClass
    {
        /// <summary>
        /// Included defaults to false, and while it is false IsEmpty returns true whatever values
        /// are held.
        /// </summary>
        private bool included;
        private string id;
        private CRLValues crlValues;
        private OCSPValues ocspValues;
        private AnyTypeList otherValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="RevocationValues"/> class.
        /// </summary>
        public RevocationValues(XmlDocument ownerDocument) : base(ownerDocument, "RevocationValues", XadesSignedXml.XadesNamespace1_3_2)
        {
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("CRLValues", XmlNodeType.Element);
            RegisterChild("OCSPValues", XmlNodeType.Element);
            RegisterChild("OtherValues", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // This check comes first, so CRL, OCSP or other values added to an object that is not
            // included still report empty. Callers must set Included to true.
            if( !included )
            {
                return true;
            }
            // Once included, the object is non-empty if any one of the three lists has content.
            if (crlValues != null && !crlValues.IsEmpty())
            {
                return false;
            }
            if (ocspValues != null && !ocspValues.IsEmpty())
            {
                return false;
            }
            if (otherValues != null && !otherValues.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RevocationValues"/> is included.
        /// </summary>
        /// <value><c>true</c> if included; otherwise, <c>false</c>.</value>
        public bool Included
        {
            get { return included; }
            set { included = value; }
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
        /// Gets or sets the CRL values.
        /// </summary>
        /// <value>The CRL values.</value>
        public CRLValues CRLValues
        {
            get 
            {
                // The CRL list is created on first read, so callers can call CRLValues.Add at
                // once.
                if( crlValues == null )
                {
                    crlValues = new CRLValues(OwnerDocument);
                }
                return crlValues; 
            }
            internal set { crlValues = value; }
        }

        /// <summary>
        /// Gets or sets the OCSP values.
        /// </summary>
        /// <value>The OCSP values.</value>
        public OCSPValues OCSPValues
        {
            get
            {
                if (ocspValues == null)
                {
                    // The OCSP list is created on first read, so callers can call OCSPValues.Add
                    // at once.
                    ocspValues = new OCSPValues(OwnerDocument);
                }
                return ocspValues;
            }
            internal set { ocspValues = value; }
        }

        /// <summary>
        /// Gets or sets the OtherValues values.
        /// </summary>
        /// <value>The other values.</value>
        public AnyTypeList OtherValues
        {
            get
            {
                if (otherValues == null)
                {
                    // OtherValues is created on first read, as a generic list in the XAdES
                    // namespace.
                    otherValues = new AnyTypeList(OwnerDocument, "OtherValues", XadesSignedXml.XadesNamespace1_3_2);
                }
                return otherValues;
            }
            internal set { otherValues = value; }
        }
    }
}
