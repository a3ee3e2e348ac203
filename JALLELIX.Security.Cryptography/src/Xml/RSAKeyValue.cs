/*
 * Holds the modulus and exponent of an RSA key value as optional binary children created on first
 * read of their properties. For key use, the element is serialized to XML text and passed to an
 * RSA wrapper, yielding a single algorithm object.
 */
using System.Collections.Generic;
using System.Xml;
using RSAAlgorithmWrapper = JALLELIX.Security.Cryptography.Providers.Internal.RSAAlgorithmWrapper;


namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for RSAKeyValue.
    /// </summary>
    public class RSAKeyValue : KeyInfoItem
    {
        CryptoBinary modulus;
        CryptoBinary exponent;

        public RSAKeyValue(XmlDocument ownerDocument) :
            base(ownerDocument, NonLocalizedStrings.RSAKeyValue, XmlDSigConstants.XmlDigNamespaceUri)
        {
            this.RegisterChild("Modulus", XmlNodeType.Element);
            this.RegisterChild("Exponent", XmlNodeType.Element);
        }

        /// <summary>
        /// An iterator, so serialization happens on the first MoveNext and includes any edits to
        /// Modulus or Exponent made before that call.
        /// </summary>
        public override IEnumerator<ICryptoAlgorithm> GetKeyEnumerator()
        {
            string xml = this.GetXml().OuterXml;
            yield return new RSAAlgorithmWrapper(xml);
        }

        public override bool IsEmpty()
        {
            // Either part alone makes the value non-empty; KeyValue relies on this when choosing
            // RSA over DSA.
            if (this.modulus != null && !this.modulus.IsEmpty()) return false;
            if (this.exponent != null && !this.exponent.IsEmpty()) return false;
            return true;
        }

        public CryptoBinary Modulus
        {
            get
            {
                // Creating on read lets callers fill the child in place; it shares this element's
                // document and namespace.
                if (this.modulus == null)
                {
                    this.modulus = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.Modulus, this.NamespaceUri);
                }
                return this.modulus;
            }
            internal set
            {
                this.modulus = value;
            }
        }

        public CryptoBinary Exponent
        {
            get
            {
                if (this.exponent == null)
                {
                    this.exponent = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.Exponent, this.NamespaceUri);
                }
                return this.exponent;
            }
            internal set
            {
                this.exponent = value;
            }
        }
    }
}
