/*
 * Pairs a digest of a CRL with data that identifies it (issuer, issue time, number) inside a XAdES
 * CRLRef element. The constructor registers both parts as child elements, and each part is created
 * on first read of its property.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	public class CRLRef : XmlBoundClass
	{
		private DigestAlgAndValue digestAlgAndValue;
		private CRLIdentifier crlIdentifier;

		public CRLRef(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CRLRef, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Element.DigestAlgAndValue, XmlNodeType.Element);
			RegisterChild(Constants.Element.CRLIdentifier, XmlNodeType.Element);
		}

		/// <summary>
		/// The reference counts as empty unless a part exists and is itself non-empty; reading a
		/// property creates the part, but an unfilled part still leaves the reference empty.
		/// </summary>
		public override bool IsEmpty()
		{
			if (digestAlgAndValue != null && !digestAlgAndValue.IsEmpty())
				return false;

			if (crlIdentifier != null && !crlIdentifier.IsEmpty())
				return false;

			return true;
		}

		#region Properties

		/// <summary>
		/// Gets a <see cref="DigestAlgAndValue"/> instance that identifies the hash of the CRL refered.
		/// </summary>
		public DigestAlgAndValue DigestAlgAndValue
		{
			get
			{
				// Creating the part on first read lets callers set digest fields directly through
				// the property, as CRLRefs.Add does, without building the object first.
				if (digestAlgAndValue == null)
					digestAlgAndValue = new DigestAlgAndValue(OwnerDocument, Constants.Element.DigestAlgAndValue);
				return digestAlgAndValue;
			}
			internal set{ digestAlgAndValue = value; }
		}

		/// <summary>
		/// Gets a <see cref="CRLIdentifier"/> instance that identifies the CRL refered.
		/// </summary>
		public CRLIdentifier CRLIdentifier
		{
			get
			{
				if (crlIdentifier == null)
					crlIdentifier = new CRLIdentifier(OwnerDocument);
				return crlIdentifier;
			}
			internal set { crlIdentifier = value; }
		}

		#endregion

	}
}
