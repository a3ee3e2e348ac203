/*
 * Holds CertifiedRole entries, each an encapsulated PKI data item, under a CertifiedRoles element
 * in the XAdES 1.3.2 namespace.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	public class CertifiedRolesList : XmlBoundList<EncapsulatedPKIData>
	{
		public CertifiedRolesList(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CertifiedRoles, Constants.Namespace.Xades1_3_2, Constants.Element.CertifiedRole)
		{
		}

		protected override XmlBoundClass CreateChild(XmlElement element)
		{
			// Only children with the child name become EncapsulatedPKIData bound to that name;
			// others go to the base class.
			if (element.LocalName == ChildLocalName)
				return new EncapsulatedPKIData(OwnerDocument, ChildLocalName);
			return base.CreateChild(element);
		}
	}
}
