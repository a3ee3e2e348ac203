/*
 * Holds a subject name as the text of an xmldsig X509SubjectName element. Load copies the element
 * text, writing puts it back unchanged, and a null or empty name makes it empty.
 */
using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class X509SubjectName : XmlBoundClass {
        private string name;

        public X509SubjectName(XmlDocument ownerDocument) : base(ownerDocument, "X509SubjectName", "http://www.w3.org/2000/09/xmldsig#") {
        }

        public override bool IsEmpty() {
            return String.IsNullOrEmpty(name);
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        protected override void InternalLoadXml(XmlElement element) {
            this.name = element.InnerText;
        }

        protected override void InternalUpdateElement(XmlElement element) {
            element.InnerText = this.name;
        }
    }
}
