using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Provides a simple way to represent an unlimited number of XML elements of any type.
	/// </summary>
	public class AnyType : XmlBoundClass
	{
		/// <summary>
		/// No children are registered; the content comes from the element passed to LoadXml.
		/// IsEmpty always returns false, so an instance is always written out.
		/// </summary>
		public AnyType(XmlDocument ownerDocument)
			: base(ownerDocument)
		{
		}

		/// <summary>
		/// Returns a value indicating if the <see cref="AnyType"/> instance can be serialized.
		/// </summary>
		/// <returns>
		/// True if the instance cannot be serialized, False otherwise.
		/// </returns>
		public override bool IsEmpty() { return false; }
	}
}
