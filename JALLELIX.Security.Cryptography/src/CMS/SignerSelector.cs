/*
 * Builds a certificate selector from a CMS signer identifier and gives it value equality. A tagged
 * identifier is matched by subject key identifier, and an untagged one by issuer name and serial
 * number.
 */
using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography.CMS
{
	internal class SignerSelector : X509CertStoreSelector
	{
		public SignerSelector(SignerIdentifier identifier)
		{
			// A tagged identifier carries the subject key identifier as an octet string. Otherwise
			// it carries an IssuerAndSerialNumber.
			if (identifier.IsTagged)
			{
				Asn1OctetString o = Asn1OctetString.GetInstance(identifier.ID);
				SubjectKeyIdentifier = o.GetOctets();
			}
			else
			{
				IssuerAndSerialNumber isn = IssuerAndSerialNumber.GetInstance(identifier.ID);
				Issuer = isn.Name;
				SerialNumber = isn.SerialNumber;
			}
		}

		/// <summary>
		/// XORs the hashes of the same three fields that Equals compares, and skips the null ones,
		/// so selectors that compare equal get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			int ret = BufferHelper.CalculateHashCode(SubjectKeyIdentifier);

			if (SerialNumber != null)
				ret ^= SerialNumber.GetHashCode();

			string issuerAsString = IssuerAsString;

			if (issuerAsString != null)
				ret ^= issuerAsString.GetHashCode();

			return ret;
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;

            SignerSelector ss = obj as SignerSelector;

			if (ss == null)
				return false;

			// The issuer is compared through its string form, not as an ASN.1 name object.
			return BufferHelper.CompareArray(SubjectKeyIdentifier, ss.SubjectKeyIdentifier) &&
				Object.Equals(SerialNumber, ss.SerialNumber) &&
				Object.Equals(IssuerAsString, ss.IssuerAsString);
		}
	}
}
