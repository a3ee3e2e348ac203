/*
 * Builds a read-only set of identity strings (common name, serial number, place and date of birth,
 * issuer common name) from an X.509 certificate, or reloads them from XML. The certificate
 * constructor gathers subject name values and extension attributes into one map keyed by dotted
 * OID string, then picks out four of them. The issuer's common name is read directly from the
 * issuer name. XmlCompileCore writes each non-null field as a child element, and XmlParseCore
 * reads the same element names back, so a round trip keeps the strings but not CryptoObject.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using JALLELIX.Security.Cryptography.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.ESign
{
    /// <summary>
    /// The constructors and XmlParseCore are the only code that writes the fields. The public
    /// members only read them.
    /// </summary>
    [Serializable()]
    public sealed class Identity : ItemBase
    {
        #region Constants
        private const string FIELD_NAME = "Name";
        private const string FIELD_SERIALNUMBER = "SerialNumber";
        private const string FIELD_PLACEOFBIRTH = "PlaceOfBirth";
        private const string FIELD_DATEOFBIRTH = "DateOfBirth";
        private const string FIELD_ISSUEDBY = "IssuedBy";
        #endregion

        #region Fields
        private string name;
        private string serialNumber;
        private string placeOfBirth;
        private string dateOfBirth;
        private string issuedBy;
        /// <summary>
        /// Holds the certificate given to the constructor. It stays null when the instance is
        /// filled from XML, because XmlParseCore never sets it.
        /// </summary>
        private object cryptoObject;
        #endregion
        
        #region Constructors
        internal Identity(string nodeName, string targetNamespace) : base(nodeName, targetNamespace) { }

        internal Identity(string nodeName, string targetNamespace, X509Certificate certificate) : this(nodeName, targetNamespace)
        {
            // Each TryGetValue sets its field to null when the certificate has no value for that
            // OID, and XmlCompileCore then leaves that element out.
            IDictionary<string, string> dict = ExtractFields(certificate);
            dict.TryGetValue(X509Name.CN.Id, out this.name);
            dict.TryGetValue(X509Name.SerialNumber.Id, out this.serialNumber);
            dict.TryGetValue(X509Name.PlaceOfBirth.Id, out this.placeOfBirth);
            dict.TryGetValue(X509Name.DateOfBirth.Id, out this.dateOfBirth);
            // The issuer common name is read here because ExtractFields looks only at the subject
            // name and the extension.
            this.issuedBy = certificate.IssuerDN.GetField(X509Name.CN);
            this.cryptoObject = certificate;
        }

        /// <summary>
        /// Decodes the raw certificate bytes into an X509Certificate and then runs the certificate
        /// constructor with it.
        /// </summary>
        internal Identity(string nodeName, string targetNamespace, byte[] certificateRowData): this(nodeName,targetNamespace, new X509Certificate(certificateRowData)) { }
        #endregion
        
        #region Public Members

        public string Name
        {
            get { return this.name; }
        }

        public string SerialNumber
        {
            get { return this.serialNumber; }
        }

        public string PlaceOfBirth
        {
            get { return this.placeOfBirth; }
        }

        public string DateOfBirth
        {
            get { return this.dateOfBirth; }
        }

        public string IssuedBy
        {
            get { return this.issuedBy; }
        }

        public object CryptoObject
        {
            get { return this.cryptoObject; }
        }

        public override string ToString()
        {
            // A missing name or serial number shows as "?". For example, name "A" with no serial
            // number gives "A - ?".
            return string.Format("{0} - {1}", this.name == null ? "?" : this.name, this.serialNumber == null ? "?" : this.serialNumber);
        }
        #endregion

        #region XML
        /// <summary>
        /// Null fields are skipped rather than written as empty elements. Elements are written in
        /// the order Name, SerialNumber, PlaceOfBirth, DateOfBirth, IssuedBy.
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, JALLELIX.Xml.XmlSerializationOptions options)
        {
            if (this.name != null)
            {
                writer.WriteElementString(FIELD_NAME, this.name);
            }

            if (this.serialNumber != null)
            {
                writer.WriteElementString(FIELD_SERIALNUMBER, this.serialNumber);
            }

            if (this.placeOfBirth != null)
            {
                writer.WriteElementString(FIELD_PLACEOFBIRTH, this.placeOfBirth);
            }

            if (this.dateOfBirth != null)
            {
                writer.WriteElementString(FIELD_DATEOFBIRTH, this.dateOfBirth);
            }

            if (this.issuedBy != null)
            {
                writer.WriteElementString(FIELD_ISSUEDBY, this.issuedBy);
            }
        }

        /// <summary>
        /// A field becomes null when its child element is absent, because ParseProperty returns the
        /// default then. Earlier values are overwritten, not merged.
        /// </summary>
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            this.name = ParseProperty(xmlNavigator, FIELD_NAME);
            this.serialNumber = ParseProperty(xmlNavigator, FIELD_SERIALNUMBER);
            this.placeOfBirth = ParseProperty(xmlNavigator, FIELD_PLACEOFBIRTH);
            this.dateOfBirth = ParseProperty(xmlNavigator, FIELD_DATEOFBIRTH);
            this.issuedBy = ParseProperty(xmlNavigator, FIELD_ISSUEDBY);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Merges subject name values and extension attributes into one map keyed by OID string.
        /// When an OID has several subject values, only the first is kept. An extension attribute
        /// with the same OID as a subject value replaces that value, because it is stored
        /// afterwards.
        /// </summary>
        private IDictionary<string, string> ExtractFields(X509Certificate certificate)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(6);
            foreach (DerObjectIdentifier oid in certificate.SubjectDN.GetOids())
            {
                ArrayList values = certificate.SubjectDN.GetValues(oid);
                result[oid.Id] = (string)values[0];
            }

            // The extension's octets are decoded as a DER sequence of attributes, and only the
            // first value of each attribute is turned into a string.
            X509Extension ext = certificate.GetExtension(new DerObjectIdentifier("2.5.29.9"));
            if (ext != null)
            {
                DerSequence seq = (DerSequence)Asn1Object.FromByteArray(ext.Value.GetOctets());
                foreach (Asn1Encodable enc in seq)
                {
                    AttributeX509 attribute = AttributeX509.GetInstance(enc);
                    result[attribute.AttrType.Id] = ExtractAttributeValue(attribute.AttrValues[0].GetEncoded());
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes one ASN.1 value. ASN.1 string types return their text and octet strings are read
        /// as UTF-8. Any other type gives null, which is still stored in the map.
        /// </summary>
        private string ExtractAttributeValue(byte[] encoded)
        {
            Asn1Object obj = Asn1Object.FromByteArray(encoded);

            IAsn1String instance = obj as IAsn1String;
            if (instance != null)
            {
                return instance.GetString();
            }
            else
            {
                DerOctetString asInstance = obj as DerOctetString;
                if (asInstance != null)
                {
                    return System.Text.Encoding.UTF8.GetString(asInstance.GetOctets());
                }
            }

            return null;
        }
        #endregion
    }
}
