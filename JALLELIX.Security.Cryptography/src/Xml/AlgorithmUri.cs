/*
 * Base for elements that carry only an Algorithm attribute. The constructor registers that
 * attribute with the XmlBoundClass base, and the element counts as empty until an algorithm is
 * set.
 */
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Element that names an algorithm by its Algorithm attribute (DigestMethod, SignatureMethod,
    /// CanonicalizationMethod).
    /// </summary>
    public abstract class AlgorithmUri : XmlBoundClass
    {
        private string algorithm;

        protected AlgorithmUri(XmlDocument ownerDocument, string localName, string namespaceUri)
            : base(ownerDocument, localName, namespaceUri)
        {
            RegisterChild("Algorithm", XmlNodeType.Attribute, true);
        }

        /// <summary>
        /// A null value and an empty string both make the element count as empty.
        /// </summary>
        public override bool IsEmpty()
        {
            return string.IsNullOrEmpty(algorithm);
        }

        public string Algorithm
        {
            get { return algorithm; }
            set { algorithm = value; }
        }
    }
}
