/*
 * Groups internal string constants into nested static classes by kind: namespace, algorithm
 * identifiers, attribute names and element local names. The XML code can then refer to them by
 * name. Every member is a compile-time const string.
 */
namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Element and attribute names, namespaces and URIs of XAdES 1.3.2 and XML-DSig.
    /// </summary>
    internal static class Constants
    {
        public static class Namespace
        {
            public const string Xades1_3_2 = "http://uri.etsi.org/01903/v1.3.2#";
        }

        public static class URI
        {
            /// <summary>
            /// SHA1 holds a dotted object identifier, the same string that
            /// X509Certificate.GetDigest() passes to DigestFactory. XmlDsigSHA1 is the XML-DSig URI
            /// form. The two strings are different, so one cannot be used where the other form is
            /// expected.
            /// </summary>
            public const string SHA1 = "1.3.14.3.2.26";
            public const string XmlDsigSHA1 = "http://www.w3.org/2000/09/xmldsig#sha1";
        }

        public static class Attribute
        {
            public const string Id = "Id";
            /// <summary>
            /// Attribute.URI has the same name as the nested URI class, but it is a separate
            /// constant holding only the attribute name.
            /// </summary>
            public const string URI = "URI";
        }

        /// <summary>
        /// These values are bare local names with no prefix and no namespace. A namespace such as
        /// Namespace.Xades1_3_2 is not part of them.
        /// </summary>
        public static class Element
        {
            public const string XPath = "XPath";
            public const string Cert = "Cert";
            public const string CertDigest = "CertDigest";
            public const string IssuerSerial = "IssuerSerial";
            public const string CertRefs = "CertRefs";
            public const string CertificateValues = "CertificateValues";
            public const string EncapsulatedX509Certificate = "EncapsulatedX509Certificate";
            public const string OtherCertificate = "OtherCertificate";
            public const string CertifiedRole = "CertifiedRole";
            public const string CertifiedRoles = "CertifiedRoles";
            public const string CommitmentTypeId = "CommitmentTypeId";
            public const string CommitmentTypeIndication = "CommitmentTypeIndication";
            public const string CommitmentTypeQualifiers = "CommitmentTypeQualifiers";
            public const string ObjectReference = "ObjectReference";
            public const string CompleteCertificateRefs = "CompleteCertificateRefs";
            public const string CompleteRevocationRefs = "CompleteRevocationRefs";
            public const string CounterSignature = "CounterSignature";
            public const string CRLIdentifier = "CRLIdentifier";
            public const string CRLRef = "CRLRef";
            public const string CRLRefs = "CRLRefs";
            public const string DigestAlgAndValue = "DigestAlgAndValue";
            public const string Issuer = "Issuer";
            public const string IssueTime = "IssueTime";
            public const string Number = "Number";
            public const string OCSPRefs = "OCSPRefs";
            public const string OtherRef = "OtherRef";
            public const string OtherRefs = "OtherRefs";
        }
    }
}
