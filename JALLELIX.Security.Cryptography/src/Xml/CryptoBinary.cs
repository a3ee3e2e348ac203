using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Element whose text is the base64 of a byte array (ds:CryptoBinary).
    /// </summary>
    public class CryptoBinary : XmlBoundClass
    {
        private byte[] bytes;

        public CryptoBinary(XmlDocument ownerDocument, string localName, string namespaceUri)
            : base(ownerDocument, localName, namespaceUri)
        {
        }

        public override bool IsEmpty()
        {
            return bytes == null || bytes.Length == 0;
        }

        public byte[] Bytes
        {
            get { return bytes; }
            set { bytes = value; }
        }

        protected override void InternalLoadXml(XmlElement element)
        {
            base.InternalLoadXml(element);
            string text = element.InnerText.Trim();
            bytes = text.Length == 0 ? null : Convert.FromBase64String(text);
        }

        /// <summary>
        /// Text that already holds these bytes is kept as it is (line breaks included), so
        /// writing back a loaded signature leaves its canonical form unchanged.
        /// </summary>
        protected override void InternalUpdateElement(XmlElement element)
        {
            base.InternalUpdateElement(element);
            string text = element.InnerText.Trim();
            if (text.Length > 0 && bytes != null && BufferHelper.CompareArray(Convert.FromBase64String(text), bytes))
            {
                return;
            }
            element.InnerText = bytes == null ? string.Empty : Convert.ToBase64String(bytes);
        }
    }
}
