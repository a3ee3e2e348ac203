/*
 * Keeps an ordered list of key items for a KeyInfo element plus an optional Id attribute, and maps
 * between that list and XML. Loading clears the list and rebuilds it from the element's children,
 * making an X509 data item or a key value item for each recognized child; writing sets the Id when
 * present and updates one child per item in list order.
 */
using System;
using System.Xml;
using JALLELIX.Security.Cryptography.Xml.X509;
using KeyInfoX509DataInternal = JALLELIX.Security.Cryptography.Xml.X509.KeyInfoX509Data;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for KeyInfo.
    /// </summary>
    public class KeyInfo : XmlBoundList<KeyInfoItem>
    {
        private string id;

        public KeyInfo(XmlDocument ownerDocument) :
            base(ownerDocument, NonLocalizedStrings.KeyInfo, XmlDSigConstants.XmlDigNamespaceUri, null)
        {
        }


        public void Add(KeyInfoItem key)
        {
            // Refusing null here keeps UpdateChild from being handed a null item when the element
            // is written.
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            this.Items.Add(key);
        }

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        protected override void InternalLoadXml(XmlElement element)
        {
            // Clearing first makes a reload replace, rather than append to, items from an earlier
            // load or earlier Add calls.
            this.Items.Clear();
            this.id = XmlHelper.GetAttributeValue(element, NonLocalizedStrings.Id, this.NamespaceUri);
            foreach (XmlNode childNode in element.ChildNodes)
            {
                // Text, comments and elements from other namespaces are skipped silently, but a
                // signature-namespace element with any other local name throws, so one unknown
                // child fails the whole load.
                if (childNode.NodeType == XmlNodeType.Element && childNode.NamespaceURI == this.NamespaceUri)
                {
                    switch (childNode.LocalName)
                    {
                        case NonLocalizedStrings.X509Data:
                            KeyInfoX509DataInternal x509Data = new KeyInfoX509DataInternal(this.OwnerDocument);
                            x509Data.LoadXml(childNode as XmlElement);
                            this.Items.Add(x509Data);
                            break;
                        case NonLocalizedStrings.KeyValue:
                            KeyValue keyValue = new KeyValue(this.OwnerDocument);
                            keyValue.LoadXml(childNode as XmlElement);
                            this.Items.Add(keyValue);
                            break;
                        default:
                            throw new CryptographyException("Unsupported key info.");
                    }
                }
            }
        }

        protected override void InternalUpdateElement(XmlElement element)
        {
            // A null or empty Id writes no attribute.
            if (!string.IsNullOrEmpty(this.id))
            {
                XmlHelper.SetAttribute(element, NonLocalizedStrings.Id, this.NamespaceUri, this.id);
            }
            foreach (KeyInfoItem item in this.Items)
            {
                UpdateChild(item);
            }
        }
    }
}
