/*
 * Models the X509Data element of a KeyInfo: issuer-serial pairs, subject key identifiers, subject
 * names, base64 certificates and an optional CRL. Loading sorts child elements by local name into
 * lazily created lists. Writing emits them back in a fixed order, with the CRL last. Key
 * enumeration walks only the certificates, yielding each one's public-key algorithm.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.X509 {
    public class KeyInfoX509Data : KeyInfoItem {
        private List<XmlCertificate> certificates;
        private List<X509SKI> subjectKeyIds;
        private List<X509IssuerSerial> issuerSerials;
        private List<X509SubjectName> subjectNames;
        /// <summary>
        /// Raw CRL bytes; null when absent, stored as base64 text in a single X509CRL child.
        /// </summary>
        private byte[] crl;

        public KeyInfoX509Data(XmlDocument ownerDocument) : base(ownerDocument, "X509Data", "http://www.w3.org/2000/09/xmldsig#") {
        }

        /// <summary>
        /// Reads the fields rather than the properties so no empty list is created. The CRL is not
        /// consulted, so data holding only a CRL reports empty.
        /// </summary>
        public override bool IsEmpty() {
            if (certificates != null && certificates.Count > 0)
                return false;
            if (subjectKeyIds != null && subjectKeyIds.Count > 0)
                return false;
            if (issuerSerials != null && issuerSerials.Count > 0)
                return false;
            if (subjectNames != null && subjectNames.Count > 0)
                return false;
            return true;
        }

        public override IEnumerator<ICryptoAlgorithm> GetKeyEnumerator() {
            // Goes through the property so an instance without certificates yields nothing instead
            // of reaching a null list; each entry needs a loaded Certificate for its key to be
            // read.
            foreach (XmlCertificate cert in Certificates) {
                yield return cert.Certificate.PublicKey.GetAlgorithm();
            }
            yield break;
        }

        public IList<XmlCertificate> Certificates {
            get {
                if (certificates == null) {
                    certificates = new List<XmlCertificate>();
                }
                return certificates;
            }
        }

        public IList<X509SKI> SubjectKeyIds {
            get {
                if (subjectKeyIds == null) {
                    subjectKeyIds = new List<X509SKI>();
                }
                return subjectKeyIds;
            }
        }

        public IList<X509IssuerSerial> IssuerSerials {
            get {
                if (issuerSerials == null) {
                    issuerSerials = new List<X509IssuerSerial>();
                }
                return issuerSerials;
            }
        }

        public IList<X509SubjectName> SubjectNames {
            get {
                if (subjectNames == null) {
                    subjectNames = new List<X509SubjectName>();
                }
                return subjectNames;
            }
        }

        public byte[] Crl {
            get { return crl; }
            set { crl = value; }
        }

        /// <summary>
        /// Matches on local name only, without checking the namespace. Unknown elements and
        /// non-element nodes are ignored. Entries are appended to whatever the lists already hold,
        /// so loading twice doubles them.
        /// </summary>
        protected override void InternalLoadXml(XmlElement element) {

            foreach (XmlNode child in element.ChildNodes) {
                if (child.NodeType == XmlNodeType.Element) {
                    switch (child.LocalName) {
                        case "X509IssuerSerial":
                            // Unlike the other children, the issuer-serial entry gets its element
                            // name and xmldsig namespace passed explicitly.
                            X509IssuerSerial issuerSerial = new X509IssuerSerial(OwnerDocument, "X509IssuerSerial", "http://www.w3.org/2000/09/xmldsig#");
                            issuerSerial.LoadXml(child as XmlElement);
                            IssuerSerials.Add(issuerSerial);
                            break;
                        case "X509SKI":
                            X509SKI certSKI = new X509SKI(OwnerDocument);
                            certSKI.LoadXml(child as XmlElement);
                            SubjectKeyIds.Add(certSKI);
                            break;
                        case "X509Certificate":
                            XmlCertificate cert = new XmlCertificate(OwnerDocument);
                            cert.LoadXml(child as XmlElement);
                            Certificates.Add(cert);
                            break;
                        case "X509SubjectName":
                            X509SubjectName subjectName = new X509SubjectName(OwnerDocument);
                            subjectName.LoadXml(child as XmlElement);
                            SubjectNames.Add(subjectName);
                            break;
                        case "X509CRL":
                            // With several X509CRL children only the last is kept; invalid base64
                            // throws FormatException.
                            crl = Convert.FromBase64String(child.InnerText);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Output order is issuer serials, SKIs, subject names, certificates, then the CRL,
        /// whatever order they were loaded in.
        /// </summary>
        protected override void InternalUpdateElement(XmlElement element) {
            if (issuerSerials != null) {
                foreach (X509IssuerSerial obj in issuerSerials) {
                    UpdateChild(obj);
                }
            }
            if (subjectKeyIds != null) {
                foreach (X509SKI obj in subjectKeyIds) {
                    UpdateChild(obj);
                }
            }
            if (subjectNames != null) {
                foreach (X509SubjectName obj in subjectNames) {
                    UpdateChild(obj);
                }
            }
            if (certificates != null) {
                foreach (XmlCertificate cert in certificates) {
                    UpdateChild(cert);
                }
            }
            if (crl != null) {
                // The CRL element takes the parent's prefix and namespace, so it sits in the same
                // namespace as X509Data.
                XmlElement e = OwnerDocument.CreateElement(element.Prefix, "X509CRL", element.NamespaceURI);
                e.InnerText = Convert.ToBase64String(crl);
                element.AppendChild(e);
            }
        }
    }
}
