/*
 * Builds the CRLRef entries of a XAdES CRLRefs element, either from references already built or by
 * deriving one from a CRL. For a CRL, the issuer, this-update time and optional CRL number fill
 * the identifier, and a SHA-1 digest of the encoded CertificateList fills the digest part.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509.Extension;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	public class CRLRefs : XmlBoundList<CRLRef>
	{
		public CRLRefs(XmlDocument ownerDocument)
			: base(ownerDocument, 
			Constants.Element.CRLRefs, 
			Constants.Namespace.Xades1_3_2, 
			Constants.Element.CRLRef)
		{
		}

		public void Add(JALLELIX.Security.Cryptography.X509.X509Crl crl)
		{
			CRLRef id = new CRLRef(OwnerDocument);
			id.CRLIdentifier.Issuer = crl.IssuerDN.ToString();
			id.CRLIdentifier.IssueTime = crl.ThisUpdate;
			// The number is the CRL's cRLNumber extension; a CRL without one leaves it unset.
			Asn1OctetString crlNumber = crl.GetExtensionValue(X509Extensions.CrlNumber);
			// The extension value is an octet string wrapping a DER INTEGER, which is unwrapped
			// before conversion to int.
			if (crlNumber != null)
				id.CRLIdentifier.Number = DerInteger.GetInstance(X509ExtensionUtilities.FromExtensionValue(crlNumber)).Value.IntValue;

			// SHA-1 is fixed here whatever the CRL's own signature algorithm is; the digest method
			// written next must name the same algorithm so the value can be checked.
			IDigestAlgorithm digestAlg = DigestFactory.CreateDigest(Constants.URI.SHA1);// 1.3.14.3.2.26

			id.DigestAlgAndValue.DigestMethod = DigestMethod.Create(OwnerDocument, Constants.URI.XmlDsigSHA1);// http://www.w3.org/2000/09/xmldsig#sha1
			id.DigestAlgAndValue.DigestValue.Bytes = digestAlg.ComputeDigest(crl.CertificateList.GetEncoded());

			Add(id);
		}

		public void Add(CRLRef crlRef)
		{
			Items.Add(crlRef);
		}

		#region Methods

		/// <summary>
		/// On load, each child with the CRLRef name becomes a new CRLRef; other names fall back to
		/// the base class.
		/// </summary>
		protected override XmlBoundClass CreateChild(XmlElement element)
		{
			if (element.LocalName == Constants.Element.CRLRef)
				return new CRLRef(OwnerDocument);
			return base.CreateChild(element);
		}

		#endregion
	}
}
