/*
 * Holds an issuer name as the plain text of an xmldsig X509IssuerName element. Load copies the
 * element text, and writing puts it back unchanged; a null or empty name counts as empty.
 */
using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class X509IssuerName : XmlBoundClass {
        private String name;

        public X509IssuerName(XmlDocument ownerDocument) : base(ownerDocument, "X509IssuerName", "http://www.w3.org/2000/09/xmldsig#") {
        }

        public override bool IsEmpty() {
            return String.IsNullOrEmpty(name);
        }

        public String Name {
            get { return name; }
            set { name = value; }
        }

        protected override void InternalLoadXml(XmlElement element) {
            this.name = element.InnerText;
        }

        protected override void InternalUpdateElement(XmlElement element) {
            element.InnerText = name;
        }
    }
}
