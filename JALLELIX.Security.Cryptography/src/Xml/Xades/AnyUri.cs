/*
 * Stores a URI as the text of an element in the ETSI namespace shared by these XAdES classes,
 * under a local name the caller picks. The text is kept as is, with no URI checking, and null or
 * empty counts as empty.
 */
using System;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades {
    public class AnyUri : XmlBoundClass {
        private string _value;

        public AnyUri(XmlDocument ownerDocument, string localName)
            : base(ownerDocument, localName, "http://uri.etsi.org/01903/v1.3.2#") {
        }

        public override bool IsEmpty() {
            return String.IsNullOrEmpty(_value);
        }

        public string Value {
            get { return _value; }
            set { _value = value; }
        }

        protected override void InternalLoadXml(XmlElement element) {
            _value = element.InnerText;
        }

        protected override void InternalUpdateElement(XmlElement element) {
            element.InnerText = _value;
        }
    }
}
