/*
 * Wraps an RSA or a DSA key value element under one KeyValue element, creating each child on first
 * read of its property. Emptiness and key enumeration are both delegated to whichever children
 * exist.
 */
using System.Security.Cryptography;

using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for KeyValue.
    /// </summary>
    public class KeyValue : KeyInfoItem{
        private RSAKeyValue rsa;
        private DSAKeyValue dsa;

        public KeyValue(XmlDocument ownerDocument) :
            base(ownerDocument, NonLocalizedStrings.KeyValue, XmlDSigConstants.XmlDigNamespaceUri)
        {
            this.RegisterChild("DSAKeyValue", XmlNodeType.Element);
            this.RegisterChild("RSAKeyValue", XmlNodeType.Element);
        }

        /// <summary>
        /// Children that were never created count as empty, so a fresh KeyValue is empty.
        /// </summary>
        public override bool IsEmpty()
        {
            if (this.dsa != null && !this.dsa.IsEmpty()) return false;
            if (this.rsa != null && !this.rsa.IsEmpty()) return false;
            return true;
        }

        public RSAKeyValue RSAKeyValue
        {
            get
            {
                if (this.rsa == null)
                {
                    this.rsa = new RSAKeyValue(this.OwnerDocument);
                }
                return this.rsa;
            }
            set
            {
                this.rsa = value;
            }
        }

        public DSAKeyValue DSAKeyValue
        {
            get
            {
                if (this.dsa == null)
                {
                    this.dsa = new DSAKeyValue(this.OwnerDocument);
                }
                return this.dsa;
            }
            set
            {
                this.dsa = value;
            }
        }

        public override IEnumerator<ICryptoAlgorithm> GetKeyEnumerator()
        {
            // RSA is chosen when it has content or no DSA child exists; otherwise DSA is used even
            // if empty. Example: RSA read but empty and DSA created gives DSA; neither created
            // throws.
            if (this.rsa != null && (!this.rsa.IsEmpty() || this.dsa == null))
            {
                return this.rsa.GetKeyEnumerator();
            }
            else if (this.dsa != null)
            {
                return this.dsa.GetKeyEnumerator();
            }
            throw new CryptographyException("Unknown key value.");
        }
    }
}
