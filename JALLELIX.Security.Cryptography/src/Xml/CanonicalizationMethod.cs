/*
 * Holds the canonicalization algorithm of an XML-DSig element. Create checks the URI against four
 * accepted C14N variants and only then calls the private constructor. Canonicalize later maps the
 * stored URI to a System.Security.Cryptography.Xml transform and returns that transform's output
 * stream. Because only Create builds instances, Algorithm starts as one of the four URIs, but the
 * inherited setter can still change it afterwards.
 */
using System.IO;
using System.Xml;
using XmlDsigC14NTransform = System.Security.Cryptography.Xml.XmlDsigC14NTransform;
using XmlDsigExcC14NTransform = System.Security.Cryptography.Xml.XmlDsigExcC14NTransform;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// The canonicalization algorithm of a SignedInfo or time-stamp; instances come from Create,
    /// which accepts the inclusive and exclusive C14N URIs, with or without comments.
    /// </summary>
    public class CanonicalizationMethod : AlgorithmUri
    {
        /// <summary>
        /// The constructor is private, so callers can reach it only through Create and its URI
        /// check.
        /// </summary>
        private CanonicalizationMethod(XmlDocument ownerDocument, string algorithm)
            : base(ownerDocument, "CanonicalizationMethod", XmlDSigConstants.XmlDigNamespaceUri)
        {
            Algorithm = algorithm;
        }

        public static CanonicalizationMethod Create(XmlDocument ownerDocument, string algorithm)
        {
            switch (algorithm)
            {
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315":
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments":
                case "http://www.w3.org/2001/10/xml-exc-c14n#":
                case "http://www.w3.org/2001/10/xml-exc-c14n#WithComments":
                    return new CanonicalizationMethod(ownerDocument, algorithm);
                default:
                    // Any URI outside the four listed ones ends here and throws, and so does a
                    // null value.
                    throw new CryptographyException("Unknown canonicalization method.");
            }
        }

        /// <summary>
        /// Canonical octets of a stream, node list or document, by the framework's transforms.
        /// </summary>
        internal Stream Canonicalize(object input)
        {
            System.Security.Cryptography.Xml.Transform transform;
            switch (Algorithm)
            {
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments":
                    // The boolean argument of each framework transform chooses whether comments
                    // are kept in the output.
                    transform = new XmlDsigC14NTransform(true);
                    break;
                case "http://www.w3.org/2001/10/xml-exc-c14n#":
                    transform = new XmlDsigExcC14NTransform(false);
                    break;
                case "http://www.w3.org/2001/10/xml-exc-c14n#WithComments":
                    transform = new XmlDsigExcC14NTransform(true);
                    break;
                // This branch serves inclusive C14N without comments. It also serves any other
                // value set later through the inherited Algorithm setter.
                default:
                    transform = new XmlDsigC14NTransform(false);
                    break;
            }
            transform.LoadInput(input);
            return (Stream)transform.GetOutput(typeof(Stream));
        }
    }
}
