/*
 * Abstract base for entries inside KeyInfo; each subclass binds its own XML element and supplies
 * an enumerator of the key algorithms it describes.
 */
using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for KeyInfoItem.
    /// </summary>
    public abstract class KeyInfoItem : XmlBoundClass
    {
        protected KeyInfoItem(XmlDocument ownerDocument, string localName, string namespaceUri)
            : base(ownerDocument, localName, namespaceUri)
        {
        }

        public abstract IEnumerator<ICryptoAlgorithm> GetKeyEnumerator();
    }
}
