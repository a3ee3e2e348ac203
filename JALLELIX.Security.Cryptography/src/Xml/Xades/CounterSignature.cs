using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Xades extension to xml signing that allow counter signing within the same document.
	/// </summary>
	/// <remarks>
	/// Component compliant with Xades BES and Xades-T profiles.
	/// </remarks>
	public class CounterSignature : Signature
	{
		/// <summary>
		/// The element name passed to the base class makes this serialize as a CounterSignature
		/// element rather than a Signature element.
		/// </summary>
		public CounterSignature(XmlDocument ownerDocument)
			: base(ownerDocument,Constants.Element.CounterSignature)
		{
		}

		/// <summary>
		/// Returns a value indicating if the <see cref="CounterSignature"/> can be serialized.
		/// </summary>
		/// <returns>
		/// True if the <see cref="CounterSignature"/> cannot be serialized, False otherwise.
		/// </returns>
		public override bool IsEmpty()
		{
			// Always reports non-empty, so a counter signature is always written.
			return false;
		}

		#region Properties
		/// <summary>
		/// Get the xml element for the <see cref="CounterSignature"/>.
		/// </summary>
		public XmlElement Signature
		{
			// Returns the live owner element itself, so any change made through it alters the
			// document.
			get { return OwnerElement; }
		}
		#endregion
	}
}
