/*
 * Carries a subject key identifier as raw bytes, exchanged with the xmldsig X509SKI element as
 * base64 text.
 */
using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class X509SKI : XmlBoundClass {
        private byte[] bytes;

        public X509SKI(XmlDocument ownerDocument) : base(ownerDocument, "X509SKI", "http://www.w3.org/2000/09/xmldsig#") {
        }

        public override bool IsEmpty() {
            if (bytes != null && bytes.Length != 0)
                return false;
            return true;
        }

        public byte[] Bytes {
            get { return this.bytes; }
            set { this.bytes = value; }
        }

        protected override void InternalLoadXml(XmlElement element) {
            // Empty text gives null bytes, so IsEmpty then reports true; non-base64 text throws
            // FormatException.
            if (!String.IsNullOrEmpty(element.InnerText)) {
                bytes = Convert.FromBase64String(element.InnerText);
            } else {
                bytes = null;
            }
        }

        protected override void InternalUpdateElement(XmlElement element) {
            // Bytes must be set before writing, since Convert.ToBase64String throws on null; an
            // empty array writes empty text.
            element.InnerText = Convert.ToBase64String(bytes);
        }
    }
}
