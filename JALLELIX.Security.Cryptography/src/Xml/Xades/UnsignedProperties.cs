/*
 * Wraps the XAdES UnsignedProperties element: an optional Id attribute and one
 * UnsignedSignatureProperties child. Both are registered with the base class, and the child is
 * created on first read.
 */
using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades {
    public class UnsignedProperties : XmlBoundClass {
        private string id;
        private UnsignedSignatureProperties unsignedSignatureProperties;

        public UnsignedProperties(XmlDocument ownerDocument)
            : base(ownerDocument, "UnsignedProperties", "http://uri.etsi.org/01903/v1.3.2#") {
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("UnsignedSignatureProperties", XmlNodeType.Element);
        }

        public override bool IsEmpty() {
            // Only the child decides emptiness, checked through the field so nothing is created;
            // an Id alone still reports empty.
            if (unsignedSignatureProperties != null && !unsignedSignatureProperties.IsEmpty())
                return false;
            return true;
        }

        public string Id {
            get { return this.id; }
            set { this.id = value; }
        }

        public UnsignedSignatureProperties UnsignedSignatureProperties {
            get {
                if (this.unsignedSignatureProperties == null) {
                    this.unsignedSignatureProperties = new UnsignedSignatureProperties(this.OwnerDocument);
                }
                return this.unsignedSignatureProperties;
            }
            // The internal setter can replace or clear the child; a cleared child is recreated
            // empty on the next read.
            internal set { unsignedSignatureProperties = value; }
        }
    }
}
