/*
 * Represents the SignatureMethod element: an algorithm URI with an optional HMACOutputLength
 * child. Instances come only from Create, because the constructor is private, and Create accepts a
 * fixed set of DSA, RSA and HMAC URIs. IsEmpty reports content when either the URI or the output
 * length is set, so an output length alone keeps the element from counting as empty.
 */
namespace JALLELIX.Security.Cryptography.Xml
{
    using System.Xml;

    public class SignatureMethod : AlgorithmUri
    {
        private SignatureLength hMACOutputLength;

        /// <summary>
        /// Sets the algorithm URI and registers the output-length child for XML binding.
        /// </summary>
        private SignatureMethod(XmlDocument ownerDocument, string algorithm)
            : base(ownerDocument, "SignatureMethod", "http://www.w3.org/2000/09/xmldsig#")
        {
            Algorithm = algorithm;
            RegisterChild("HMACOutputLength", XmlNodeType.Element);
        }

        public override bool IsEmpty()
        {
            if(!base.IsEmpty())
            {
                return false;
            }
            if(hMACOutputLength!=null && !hMACOutputLength.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Created on first read. An unset instance reads -1, which the HMAC check in Signature
        /// treats as the full hash size.
        /// </summary>
        public SignatureLength HMACOutputLength
        {
            get
            {
                if (hMACOutputLength == null)
                {
                    hMACOutputLength = new SignatureLength(OwnerDocument);
                }
                return hMACOutputLength;
            }
            internal set { hMACOutputLength = value; }
        }

        /// <summary>
        /// Only the listed URIs are accepted; any other URI, including other RSA or DSA variants,
        /// throws instead of being passed through.
        /// </summary>
        public static SignatureMethod Create(XmlDocument ownerDocument, string algorithm)
        {
            // The HMAC SHA-256, SHA-384 and SHA-512 cases accept both namespace spellings and keep
            // the one given, so the stored URI matches the input exactly. The other cases store
            // their single listed URI.
            switch (algorithm)
            {
                case "http://www.w3.org/2000/09/xmldsig#dsa-sha1":
                    return new SignatureMethod(ownerDocument, "http://www.w3.org/2000/09/xmldsig#dsa-sha1");
                case "http://www.w3.org/2000/09/xmldsig#rsa-sha1":
                    return new SignatureMethod(ownerDocument, "http://www.w3.org/2000/09/xmldsig#rsa-sha1");
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha1":
                    return new SignatureMethod(ownerDocument, "http://www.w3.org/2000/09/xmldsig#hmac-sha1");
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha256":
                case "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256":
                    return new SignatureMethod(ownerDocument, algorithm);
                case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256":
                    return new SignatureMethod(ownerDocument, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha384":
                case "http://www.w3.org/2001/04/xmldsig-more#hmac-sha384":
                    return new SignatureMethod(ownerDocument, algorithm);
                case "http://www.w3.org/2000/09/xmldsig#hmac-sha512":
                case "http://www.w3.org/2001/04/xmldsig-more#hmac-sha512":
                    return new SignatureMethod(ownerDocument, algorithm);
                default:
                    throw new CryptographyException("Unknown signature method.");
            }
        }

    }
}
