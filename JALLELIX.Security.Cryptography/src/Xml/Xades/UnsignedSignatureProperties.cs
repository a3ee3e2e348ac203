/*
 * Holds the XAdES unsigned signature properties: counter signatures, several time-stamp kinds,
 * complete certificate and revocation references, and certificate and revocation values. Repeating
 * items sit in lists registered with the base class under their element names. Single items are
 * registered children that their properties create lazily. CreateChild tells the base class which
 * type to build for each repeating element met while loading, and callers add items by changing
 * the exposed lists directly.
 */
using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades {
    public class UnsignedSignatureProperties : XmlBoundClass {
        private RevocationValues revocationValues;
        private CertificateValues certificateValues;
        private CompleteCertificateRefs completeCertificateRefs;
        private CompleteRevocationRefs completeRevocationRefs;

        /// <summary>
        /// The lists are built in their initializers, which run before the constructor body, so the
        /// registrations receive real instances that the properties later expose unchanged.
        /// </summary>
        private List<TimeStamp> archiveTimestamps = new List<TimeStamp>();
        private List<CounterSignature> counterSignatures = new List<CounterSignature>();
        private List<TimeStamp> signatureTimeStamps = new List<TimeStamp>();
        private List<TimeStamp> sigAndRefsTimeStamp = new List<TimeStamp>();
        private List<TimeStamp> refsOnlyTimeStamp = new List<TimeStamp>();
        private List<TimeStamp> allDataObjectsTimeStamp = new List<TimeStamp>();

        public UnsignedSignatureProperties(XmlDocument ownerDocument)
            : base(ownerDocument, "UnsignedSignatureProperties", "http://uri.etsi.org/01903/v1.3.2#") {

            // Each list is paired with its element name; the five time-stamp names registered here
            // are the ones CreateChild maps to TimeStamp.
            RegisterList("CounterSignature", counterSignatures);
            RegisterList("SignatureTimeStamp", signatureTimeStamps);
            RegisterChild("CompleteCertificateRefs", XmlNodeType.Element);
            RegisterChild("CompleteRevocationRefs", XmlNodeType.Element);
            RegisterList("SigAndRefsTimeStamp", sigAndRefsTimeStamp);
            RegisterList("RefsOnlyTimeStamp", refsOnlyTimeStamp);
            RegisterChild("CertificateValues", XmlNodeType.Element);
            RegisterChild("RevocationValues", XmlNodeType.Element);
            RegisterList("ArchiveTimeStamp", archiveTimestamps);
            // XAdESTimeStamp elements go into the list exposed as AllDataObjectsTimeStamp.
            RegisterList("XAdESTimeStamp", allDataObjectsTimeStamp);
        }

        /// <summary>
        /// Checks every list and single child through the fields, so the test creates nothing. The
        /// object is non-empty once any list has an item or any created child is itself non-empty.
        /// </summary>
        public override bool IsEmpty() {
            if (counterSignatures != null && counterSignatures.Count > 0)
                return false;
            if (signatureTimeStamps != null && signatureTimeStamps.Count > 0)
                return false;
            if (completeCertificateRefs != null && !completeCertificateRefs.IsEmpty())
                return false;
            if (completeRevocationRefs != null && !completeRevocationRefs.IsEmpty())
                return false;
            if (sigAndRefsTimeStamp != null && sigAndRefsTimeStamp.Count > 0)
                return false;
            if (refsOnlyTimeStamp != null && refsOnlyTimeStamp.Count > 0)
                return false;
            if (certificateValues != null && !certificateValues.IsEmpty())
                return false;
            if (revocationValues != null && !revocationValues.IsEmpty())
                return false;
            if (archiveTimestamps != null && archiveTimestamps.Count > 0)
                return false;
            if (allDataObjectsTimeStamp != null && allDataObjectsTimeStamp.Count > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Matches on local name only. Each time-stamp kind gets a TimeStamp built with the
        /// element's own local name, so it is written back under that name; an ArchiveTimeStamp
        /// element, for example, becomes a TimeStamp named ArchiveTimeStamp. Names not listed here,
        /// the single children among them, are left to the base class.
        /// </summary>
        protected override XmlBoundClass CreateChild(XmlElement element) {
            if (element.LocalName == "CounterSignature")
                return new CounterSignature(this.OwnerDocument);
            if (element.LocalName == "SignatureTimeStamp")
                return new TimeStamp(this.OwnerDocument, element.LocalName);
            if (element.LocalName == "SigAndRefsTimeStamp")
                return new TimeStamp(this.OwnerDocument, element.LocalName);
            if (element.LocalName == "RefsOnlyTimeStamp")
                return new TimeStamp(this.OwnerDocument, element.LocalName);
            if (element.LocalName == "ArchiveTimeStamp")
                return new TimeStamp(this.OwnerDocument, element.LocalName);
            if (element.LocalName == "XAdESTimeStamp")
                return new TimeStamp(this.OwnerDocument, element.LocalName);
            return base.CreateChild(element);
        }


        /// <summary>
        /// List properties have no setter; callers add to or clear the returned instance, which is
        /// the same list registered for loading and writing.
        /// </summary>
        public IList<TimeStamp> ArchiveTimeStamps {
            get { return archiveTimestamps; }
        }

        /// <summary>
        /// Single children are created empty on first read. The internal setters let library code
        /// replace them, and a null set is recreated on the next read.
        /// </summary>
        public RevocationValues RevocationValues {
            get {
                if (this.revocationValues == null) {
                    this.revocationValues = new RevocationValues(this.OwnerDocument);
                }
                return this.revocationValues;
            }
            internal set { revocationValues = value; }
        }

        public CertificateValues CertificateValues {
            get {
                if (this.certificateValues == null) {
                    this.certificateValues = new CertificateValues(this.OwnerDocument);
                }
                return this.certificateValues;
            }
            internal set { certificateValues = value; }
        }

        public CompleteCertificateRefs CompleteCertificateRefs {
            get {
                if (this.completeCertificateRefs == null) {
                    this.completeCertificateRefs = new CompleteCertificateRefs(this.OwnerDocument);
                }
                return this.completeCertificateRefs;
            }
            internal set { completeCertificateRefs = value; }
        }

        public CompleteRevocationRefs CompleteRevocationRefs {
            get {
                if (this.completeRevocationRefs == null) {
                    this.completeRevocationRefs = new CompleteRevocationRefs(this.OwnerDocument);
                }
                return this.completeRevocationRefs;
            }
            internal set { completeRevocationRefs = value; }
        }

        public IList<CounterSignature> CounterSignatures {
            get { return counterSignatures; }
        }

        public IList<TimeStamp> SignatureTimeStamps {
            get { return signatureTimeStamps; }
        }

        public IList<TimeStamp> SigAndRefsTimeStamp {
            get { return sigAndRefsTimeStamp; }
        }

        public IList<TimeStamp> RefsOnlyTimeStamp {
            get { return refsOnlyTimeStamp; }
        }

        public IList<TimeStamp> AllDataObjectsTimeStamp {
            get { return allDataObjectsTimeStamp; }
        }
    }
}
