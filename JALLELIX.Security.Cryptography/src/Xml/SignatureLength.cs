/*
 * Binds the HMACOutputLength element to an integer number of bits, with -1 as the unset marker
 * that keeps the element empty. Loading parses the text with the invariant culture, and writing
 * prints it the same way.
 */
namespace JALLELIX.Security.Cryptography.Xml
{
    using System.Globalization;
    using System.Xml;

    public class SignatureLength : XmlBoundClass
    {
        private int _value = -1;
        public SignatureLength(XmlDocument ownerDocument)
            : base(ownerDocument, "HMACOutputLength", "http://www.w3.org/2000/09/xmldsig#")
        {
        }

        public override bool IsEmpty()
        {
            return _value == -1;
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        protected override void InternalLoadXml(XmlElement element)
        {
            // Text that is not a number makes int.Parse throw.
            _value = int.Parse(element.InnerText, CultureInfo.InvariantCulture);
        }

        protected override void InternalUpdateElement(XmlElement element)
        {
            element.InnerText = _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
