/*
 * A list of AnyUri items under an element in the XAdES 1.3.2 namespace whose children share one
 * name given by the caller.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	public class AnyUriList : XmlBoundList<AnyUri>
	{
		public AnyUriList(XmlDocument ownerDocument, string localName, string childName)
			: base(ownerDocument, localName, Constants.Namespace.Xades1_3_2, childName)
		{
		}

		protected override XmlBoundClass CreateChild(XmlElement element)
		{
			// Children with that name become AnyUri objects bound to the same name; any other name
			// falls to the base class.
			if (element.LocalName == ChildLocalName)
				return new AnyUri(OwnerDocument, element.LocalName);
			return base.CreateChild(element);
		}
	}
}
