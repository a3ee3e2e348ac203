/*
 * Pairs an issuer name with a serial number inside an element whose name and namespace the caller
 * supplies. Both parts are registered with the base class as xmldsig elements and created lazily
 * on first read.
 */
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class X509IssuerSerial : XmlBoundClass {
        private X509IssuerName issuerName;
        private X509SerialNumber serialNumber;

        public X509IssuerSerial(XmlDocument ownerDocument, string localName, string namespaceUri)
            : base(ownerDocument, localName, namespaceUri) {
            RegisterChild("X509IssuerName", XmlNodeType.Element, "http://www.w3.org/2000/09/xmldsig#");
            RegisterChild("X509SerialNumber", XmlNodeType.Element, "http://www.w3.org/2000/09/xmldsig#");
        }

        /// <summary>
        /// Reads the fields directly so the check creates nothing; the pair is non-empty as soon as
        /// either part holds text.
        /// </summary>
        public override bool IsEmpty() {
            if (issuerName != null && !issuerName.IsEmpty())
                return false;
            if (serialNumber != null && !serialNumber.IsEmpty())
                return false;
            return true;
        }

        public X509IssuerName X509IssuerName {
            get {
                if (this.issuerName == null) {
                    this.issuerName = new X509IssuerName(this.OwnerDocument);
                }
                return this.issuerName;
            }
            // The getters never return null. The internal setter lets library code replace a part,
            // and a null set here is recreated empty on the next read.
            internal set { issuerName = value; }
        }

        public X509SerialNumber X509SerialNumber {
            get {
                if (this.serialNumber == null) {
                    this.serialNumber = new X509SerialNumber(this.OwnerDocument);
                }
                return this.serialNumber;
            }
            internal set { serialNumber = value; }
        }
    }
}
