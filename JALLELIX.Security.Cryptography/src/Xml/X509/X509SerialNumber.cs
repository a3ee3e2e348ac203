/*
 * Holds a certificate serial number as the unparsed text of an xmldsig X509SerialNumber element,
 * read and written without conversion. Whatever number format the document uses is kept as given,
 * and a null or empty value counts as empty.
 */
using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class X509SerialNumber : XmlBoundClass {
        private String serialNumber;

        public X509SerialNumber(XmlDocument ownerDocument) : base(ownerDocument, "X509SerialNumber", "http://www.w3.org/2000/09/xmldsig#") {
        }

        public override bool IsEmpty() {
            return String.IsNullOrEmpty(serialNumber);
        }

        public String SerialNumber {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        protected override void InternalLoadXml(XmlElement element) {
            this.serialNumber = element.InnerText;
        }

        protected override void InternalUpdateElement(XmlElement element) {
            element.InnerText = serialNumber;
        }
    }
}
