/*
 * Builds a DigestMethod element in the signature namespace, only through a factory that accepts
 * four exact algorithm URIs and throws for any other.
 */
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for DigestMethod.
    /// </summary>
    public class DigestMethod : AlgorithmUri
    {
        private DigestMethod(XmlDocument ownerDocument, string algorithm) :
            base(ownerDocument, "DigestMethod", XmlDSigConstants.XmlDigNamespaceUri)
        {
            this.Algorithm = algorithm;
        }

        public static DigestMethod Create(XmlDocument ownerDocument, string algorithm)
        {
            // Comparison is exact and case-sensitive, so a URI differing only by case or by
            // surrounding spaces falls through to the exception.
            if (algorithm == "http://www.w3.org/2000/09/xmldsig#sha1" || algorithm == "http://www.w3.org/2001/04/xmlenc#sha256" ||
                algorithm == "http://www.w3.org/2001/04/xmldsig-more#sha384" || algorithm == "http://www.w3.org/2001/04/xmlenc#sha512")
            {
                return new DigestMethod(ownerDocument, algorithm);
            }
            else
            {
                throw new CryptographyException("Unknown digest method");
            }
        }
    }
}
