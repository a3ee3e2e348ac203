using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignatureProductionPlace an XML Digital Signature
    /// </summary>
    public class SignatureProductionPlace : XmlBoundClass
    {
        /// <summary>
        /// City
        /// </summary>
        private string city;
        /// <summary>
        /// StateOrProvince
        /// </summary>
        private string stateOrProvince;
        /// <summary>
        /// PostalCode
        /// </summary>
        private string postalCode;
        /// <summary>
        /// CountryName
        /// </summary>
        private string countryName;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureProductionPlace"/> class.
        /// </summary>
        public SignatureProductionPlace(XmlDocument ownerDocument)
            : base(ownerDocument, "SignatureProductionPlace", XadesSignedXml.XadesNamespace1_3_2)
        {
            // All four address parts are optional child elements.
            RegisterChild("City", XmlNodeType.Element);
            RegisterChild("StateOrProvince", XmlNodeType.Element);
            RegisterChild("PostalCode", XmlNodeType.Element);
            RegisterChild("CountryName", XmlNodeType.Element);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Any one non-null, non-empty part makes the place non-empty. An empty string counts
            // the same as null.
            if (!string.IsNullOrEmpty(city))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(stateOrProvince))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(postalCode))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(countryName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        public string City
        {
            get { return city; }
            set { city = value; }
        }

        /// <summary>
        /// Gets or sets the state or province.
        /// </summary>
        public string StateOrProvince
        {
            get { return stateOrProvince; }
            set { stateOrProvince = value; }
        }

        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        /// <value>The postal code.</value>
        public string PostalCode
        {
            get { return postalCode; }
            set { postalCode = value; }
        }

        /// <summary>
        /// Gets or sets the name of the country.
        /// </summary>
        public string CountryName
        {
            get { return countryName; }
            set { countryName = value; }
        }
    }
}
