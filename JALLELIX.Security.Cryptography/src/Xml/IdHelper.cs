/*
 * Converts between digest OIDs, signature-algorithm OIDs and XML-DSig algorithm URIs. Each
 * direction is a fixed switch, and an input not listed ends in a CryptographyException instead of
 * a default value. GetOIDByAlgorithmUri handles digest URIs itself and hands anything else to
 * ExtractHashAlgorithm, so a signature method URI also yields a digest OID.
 */
namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Maps between XML-DSig algorithm URIs and ASN.1 object identifiers.
    /// </summary>
    internal static class IdHelper
    {
        /// <summary>
        /// These digest OIDs are what the URI lookups return. The ExtractHashAlgorithmUri switch
        /// matches on them too, so a bare digest OID maps to the same URI as the signature OIDs
        /// grouped with it.
        /// </summary>
        private const string Sha1 = "1.3.14.3.2.26";
        private const string Sha256 = "2.16.840.1.101.3.4.2.1";
        private const string Sha384 = "2.16.840.1.101.3.4.2.2";
        private const string Sha512 = "2.16.840.1.101.3.4.2.3";

        /// <summary>
        /// The digest URI for a digest OID, or for the digest of a signature algorithm OID
        /// (RSA, DSA or ECDSA with SHA-1 or SHA-2).
        /// </summary>
        public static string ExtractHashAlgorithmUri(string oid)
        {
            // Cases are grouped per digest, so a digest OID and each signature-algorithm OID
            // grouped with it share one return and yield the same digest URI. Matching is exact
            // string comparison, and a null oid reaches the default and throws.
            switch (oid)
            {
                case Sha1:
                case "1.2.840.113549.1.1.5":
                case "1.2.840.10040.4.3":
                case "1.2.840.10045.4.1":
                    return "http://www.w3.org/2000/09/xmldsig#sha1";
                case Sha256:
                case "1.2.840.113549.1.1.11":
                case "1.2.840.10045.4.3.2":
                    return "http://www.w3.org/2001/04/xmlenc#sha256";
                case Sha384:
                case "1.2.840.113549.1.1.12":
                case "1.2.840.10045.4.3.3":
                    return "http://www.w3.org/2001/04/xmldsig-more#sha384";
                case Sha512:
                case "1.2.840.113549.1.1.13":
                case "1.2.840.10045.4.3.4":
                    return "http://www.w3.org/2001/04/xmlenc#sha512";
                default:
                    throw new CryptographyException("Unknown hash algorithm: " + oid);
            }
        }

        /// <summary>
        /// The digest OID of a signature method URI.
        /// </summary>
        public static string ExtractHashAlgorithm(string signatureMethodUri)
        {
            // Only the digest is taken from the method URI, so RSA, DSA and HMAC methods with the
            // same digest give one OID. The HMAC SHA-2 methods are accepted under both listed
            // namespaces.
            switch (signatureMethodUri)
            {
                case "http://www.w3.org/2000/09/xmldsig#rsa-sha1":
                case "http://www.w3.org/2000/09/xmldsig#dsa-sha1":
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha1":
                    return Sha1;
                case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256":
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha256":
                case "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256":
                    return Sha256;
                case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384":
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha384":
                case "http://www.w3.org/2001/04/xmldsig-more#hmac-sha384":
                    return Sha384;
                case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512":
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha512":
                case "http://www.w3.org/2001/04/xmldsig-more#hmac-sha512":
                    return Sha512;
                default:
                    throw new CryptographyException("Unknown signature method: " + signatureMethodUri);
            }
        }

        /// <summary>
        /// The OID of a digest URI; for a signature method URI, the OID of its digest.
        /// </summary>
        public static string GetOIDByAlgorithmUri(string uri)
        {
            switch (uri)
            {
                case "http://www.w3.org/2000/09/xmldsig#sha1":
                    return Sha1;
                case "http://www.w3.org/2001/04/xmlenc#sha256":
                    return Sha256;
                case "http://www.w3.org/2001/04/xmldsig-more#sha384":
                    return Sha384;
                case "http://www.w3.org/2001/04/xmlenc#sha512":
                    return Sha512;
                default:
                    // A URI that is not a digest URI is treated as a signature method URI, so
                    // rsa-sha256 gives the SHA-256 OID. A URI that is neither throws from there.
                    return ExtractHashAlgorithm(uri);
            }
        }
    }
}
