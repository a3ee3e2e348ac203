/*
 * Binds a certificate to an xmldsig X509Certificate element. Load decodes the base64 element text
 * into a new X509Certificate, and writing base64-encodes the certificate's encoded form.
 */
using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class XmlCertificate : XmlBoundClass {
        private X509Certificate certificate;

        public XmlCertificate(XmlDocument ownerDocument) : base(ownerDocument, "X509Certificate", "http://www.w3.org/2000/09/xmldsig#") {
        }

        public XmlCertificate(XmlDocument ownerDocument, X509Certificate certificate)
            : base(ownerDocument, "X509Certificate", "http://www.w3.org/2000/09/xmldsig#") {
            this.certificate = certificate;
        }

        public override bool IsEmpty() {
            return certificate == null;
        }


        public X509Certificate Certificate {
            get { return certificate; }
            set { certificate = value; }
        }

        protected override void InternalLoadXml(XmlElement element) {
            // Malformed base64 throws FormatException before any certificate is built, leaving the
            // previous certificate in place.
            byte[] data = Convert.FromBase64String(element.InnerText);
            certificate = new X509Certificate(data);
        }

        protected override void InternalUpdateElement(XmlElement element) {
            // A certificate must be present before writing; IsEmpty reports true exactly when it
            // is null.
            byte[] data = certificate.GetEncoded();
            element.InnerText = Convert.ToBase64String(data);
        }
    }
}
